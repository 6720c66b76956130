// STAND-IN for the native DNS-SD COM server on Windows, which no machine here has. It plays the
// event source: a connection point container with one connection point for _IDNSSDEvents, and
// Raise() calls a callback on every advised sink, as the server does when something happens.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Bonjour.Stubs
{
    public class DNSSDEventSource : IConnectionPointContainer, IConnectionPoint
    {
        // CONNECT_E_NOCONNECTION: no such connection point, or no sink with that cookie.
        const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);

        readonly Dictionary<int, _IDNSSDEvents> sinks = new Dictionary<int, _IDNSSDEvents>();
        int lastCookie;

        public int AdvisedCount
        {
            get { lock (sinks) return sinks.Count; }
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_IDNSSDEvents).GUID)
                throw new COMException("No connection point for " + riid, CONNECT_E_NOCONNECTION);
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (sinks)
            {
                pdwCookie = ++lastCookie;
                sinks.Add(pdwCookie, (_IDNSSDEvents)pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (sinks)
            {
                if (!sinks.Remove(dwCookie))
                    throw new COMException("No sink with cookie " + dwCookie, CONNECT_E_NOCONNECTION);
            }
        }

        /// <summary>Calls the _IDNSSDEvents method named callback with args on every advised sink.</summary>
        public void Raise(string callback, params object[] args)
        {
            System.Reflection.MethodInfo method = typeof(_IDNSSDEvents).GetMethod(callback);
            List<_IDNSSDEvents> advised;
            lock (sinks)
                advised = new List<_IDNSSDEvents>(sinks.Values);
            foreach (_IDNSSDEvents sink in advised)
                method.Invoke(sink, args);
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotImplementedException(); }
        public void GetConnectionInterface(out Guid pIID) { throw new NotImplementedException(); }
        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { throw new NotImplementedException(); }
        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotImplementedException(); }
    }
}
