/*
 * Checks the event provider against an event source that counts advised sinks. The tests confirm
 * that each callback reaches only its own handlers with its arguments, that removing a handler
 * unadvises one sink holding it, that removing an unknown handler is harmless, and that Dispose
 * unadvises all sinks. Each test subscribes through Subscribe and records handler calls as strings
 * in calls, then compares them with the expected list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Bonjour;
using Bonjour.Stubs;
using Xunit;

namespace Backend.Tests
{
    public class BonjourTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test starts with a fresh source and an
        /// empty call list.
        /// </summary>
        private readonly DNSSDEventSource source = new DNSSDEventSource();
        private readonly List<string> calls = new List<string>();

        // As the runtime does for a COM object: the provider named by [ComEventInterface].
        private _IDNSSDEvents_Event Subscribe()
        {
            ComEventInterfaceAttribute attr = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(
                typeof(_IDNSSDEvents_Event), typeof(ComEventInterfaceAttribute));
            return (_IDNSSDEvents_Event)Activator.CreateInstance(attr.EventProvider,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { source }, null);
        }

        /// <summary>
        /// Each entry reads name(arg,arg,...); string.Join prints enum values by name and null as
        /// empty, giving RecordRegistered(,kDNSSDFlagsMoreComing) for a null record.
        /// </summary>
        private void Log(string name, params object[] args)
        {
            calls.Add(name + "(" + string.Join(",", args) + ")");
        }

        [Fact]
        public void EachCallbackReachesOnlyItsOwnHandlersWithItsArguments()
        {
            _IDNSSDEvents_Event events = Subscribe();
            events.DomainFound += (s, f, i, d) => Log("DomainFound", f, i, d);
            events.DomainLost += (s, f, i, d) => Log("DomainLost", f, i, d);
            events.ServiceFound += (s, f, i, n, t, d) => Log("ServiceFound", f, i, n, t, d);
            events.ServiceLost += (s, f, i, n, t, d) => Log("ServiceLost", f, i, n, t, d);
            events.ServiceResolved += (s, f, i, n, h, p, r) => Log("ServiceResolved", f, i, n, h, p, r);
            events.ServiceRegistered += (s, f, n, t, d) => Log("ServiceRegistered", f, n, t, d);
            events.QueryRecordAnswered += (s, f, i, n, t, c, r, ttl) => Log("QueryRecordAnswered", f, i, n, t, c, r, ttl);
            events.RecordRegistered += (r, f) => Log("RecordRegistered", r, f);
            events.AddressFound += (s, f, i, h, a, addr, ttl) => Log("AddressFound", f, i, h, a, addr, ttl);
            events.MappingCreated += (s, f, i, e, a, p, ip, ep, ttl) => Log("MappingCreated", f, i, e, a, p, ip, ep, ttl);
            events.OperationFailed += (s, e) => Log("OperationFailed", e);
            // One sink per handler added: eleven handlers, eleven sinks.
            Assert.Equal(11, source.AdvisedCount);

            // Every callback gets the same flags, but each gets its own ifIndex, so a handler
            // wired to the wrong callback shows up as a mismatched entry.
            DNSSDFlags f1 = DNSSDFlags.kDNSSDFlagsMoreComing;
            source.Raise("DomainFound", null, f1, 1u, "a.");
            source.Raise("DomainLost", null, f1, 2u, "b.");
            source.Raise("ServiceFound", null, f1, 3u, "n", "_t._tcp", "c.");
            source.Raise("ServiceLost", null, f1, 4u, "n", "_t._udp", "d.");
            // The TXTRecord argument is null, which logs as an empty last field.
            source.Raise("ServiceResolved", null, f1, 5u, "full", "host", (ushort)80, null);
            source.Raise("ServiceRegistered", null, f1, "n", "_r._tcp", "e.");
            source.Raise("QueryRecordAnswered", null, f1, 6u, "q", DNSSDRRType.kDNSSDType_TXT, DNSSDRRClass.kDNSSDClass_IN, "rdata", 120u);
            source.Raise("RecordRegistered", null, f1);
            source.Raise("AddressFound", null, f1, 7u, "h", DNSSDAddressFamily.kDNSSDAddressFamily_IPv6, "::1", 60u);
            source.Raise("MappingCreated", null, f1, 8u, 9u, DNSSDAddressFamily.kDNSSDAddressFamily_IPv4, DNSSDProtocol.kDNSSDProtocol_TCP, (ushort)10, (ushort)11, 12u);
            source.Raise("OperationFailed", null, DNSSDError.kDNSSDError_NoSuchName);

            // Order matters: each Raise reaches exactly one handler, so calls mirrors the order of
            // the Raise lines.
            Assert.Equal(new[] {
                "DomainFound(kDNSSDFlagsMoreComing,1,a.)",
                "DomainLost(kDNSSDFlagsMoreComing,2,b.)",
                "ServiceFound(kDNSSDFlagsMoreComing,3,n,_t._tcp,c.)",
                "ServiceLost(kDNSSDFlagsMoreComing,4,n,_t._udp,d.)",
                "ServiceResolved(kDNSSDFlagsMoreComing,5,full,host,80,)",
                "ServiceRegistered(kDNSSDFlagsMoreComing,n,_r._tcp,e.)",
                "QueryRecordAnswered(kDNSSDFlagsMoreComing,6,q,kDNSSDType_TXT,kDNSSDClass_IN,rdata,120)",
                "RecordRegistered(,kDNSSDFlagsMoreComing)",
                "AddressFound(kDNSSDFlagsMoreComing,7,h,kDNSSDAddressFamily_IPv6,::1,60)",
                "MappingCreated(kDNSSDFlagsMoreComing,8,9,kDNSSDAddressFamily_IPv4,kDNSSDProtocol_TCP,10,11,12)",
                "OperationFailed(kDNSSDError_NoSuchName)" }, calls);
        }

        [Fact]
        public void RemovingAHandlerUnadvisesOnlyTheFirstSinkHoldingIt()
        {
            _IDNSSDEvents_Event events = Subscribe();
            _IDNSSDEvents_OperationFailedEventHandler handler = (s, e) => Log("handler", e);
            events.OperationFailed += handler;
            // The same delegate added twice advises two sinks.
            events.OperationFailed += handler;
            events.OperationFailed += (s, e) => Log("other", e);

            events.OperationFailed -= handler;
            // Three sinks minus one leaves two: one copy of handler and the other handler.
            Assert.Equal(2, source.AdvisedCount);
            source.Raise("OperationFailed", null, DNSSDError.kDNSSDError_Refused);
            // handler still runs once, from its remaining sink, before other, in the order they
            // were added.
            Assert.Equal(new[] { "handler(kDNSSDError_Refused)", "other(kDNSSDError_Refused)" }, calls);
        }

        [Fact]
        public void RemovingAHandlerNeverAddedChangesNothing()
        {
            _IDNSSDEvents_Event events = Subscribe();
            // This lambda is a different method from any handler added, so it matches nothing;
            // removal before anything is added is also a no-op.
            events.DomainLost -= (s, f, i, d) => Log("never added");
            events.DomainFound += (s, f, i, d) => Log("found", d);
            events.DomainFound -= (s, f, i, d) => Log("never added");
            events.DomainLost -= (s, f, i, d) => Log("never added");

            // Only the DomainFound handler's sink remains.
            Assert.Equal(1, source.AdvisedCount);
            source.Raise("DomainFound", null, DNSSDFlags.kDNSSDFlagsDefault, 1u, "x.");
            Assert.Equal(new[] { "found(x.)" }, calls);
        }

        [Fact]
        public void DisposeUnadvisesEverySink()
        {
            _IDNSSDEvents_Event events = Subscribe();
            events.ServiceFound += (s, f, i, n, t, d) => Log("found");
            events.ServiceLost += (s, f, i, n, t, d) => Log("lost");

            ((IDisposable)events).Dispose();
            // The sinks from both events are gone after Dispose.
            Assert.Equal(0, source.AdvisedCount);
            source.Raise("ServiceFound", null, DNSSDFlags.kDNSSDFlagsDefault, 1u, "n", "t", "d");
            // Raising after Dispose reaches no handler.
            Assert.Empty(calls);
        }
    }
}
