/*
 * Relays events raised by a COM DNS-SD object through its connection point to .NET delegates.
 * _IDNSSDEvents_SinkHelper implements the COM event interface and forwards each callback to the
 * delegate it carries, dropping callbacks that have none set. _IDNSSDEvents_EventProvider wraps
 * the object's IConnectionPointContainer. Each add_ call creates a sink, Advises it, and keeps it
 * with its cookie in a shared list. Each remove_ call Unadvises the first sink holding an equal
 * delegate of that event type, and releases the connection point once no sink of any type is left.
 * Every add_ and remove_ call locks the provider, since they share that list and connection point.
 */
namespace Bonjour {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// With no generated class interface, COM callers reach this object only through _IDNSSDEvents,
    /// the interface the connection point calls. FHidden hides the type from type-library browsers.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IDNSSDEvents_SinkHelper : _IDNSSDEvents {
        
        /// <summary>
        /// Each sink is made by one add_ call on the provider, which sets just one of these
        /// delegate fields. The rest stay null, so the sink ignores every other kind of event the
        /// connection point sends it.
        /// </summary>
        public _IDNSSDEvents_DomainFoundEventHandler m_DomainFoundDelegate;
        
        public _IDNSSDEvents_DomainLostEventHandler m_DomainLostDelegate;
        
        public _IDNSSDEvents_ServiceFoundEventHandler m_ServiceFoundDelegate;
        
        public _IDNSSDEvents_ServiceLostEventHandler m_ServiceLostDelegate;
        
        public _IDNSSDEvents_ServiceResolvedEventHandler m_ServiceResolvedDelegate;
        
        public _IDNSSDEvents_ServiceRegisteredEventHandler m_ServiceRegisteredDelegate;
        
        public _IDNSSDEvents_QueryRecordAnsweredEventHandler m_QueryRecordAnsweredDelegate;
        
        public _IDNSSDEvents_RecordRegisteredEventHandler m_RecordRegisteredDelegate;
        
        public _IDNSSDEvents_AddressFoundEventHandler m_AddressFoundDelegate;
        
        public _IDNSSDEvents_MappingCreatedEventHandler m_MappingCreatedDelegate;
        
        public _IDNSSDEvents_OperationFailedEventHandler m_OperationFailedDelegate;
        
        /// <summary>
        /// Cookie that IConnectionPoint.Advise returned for this sink. The provider passes it to
        /// Unadvise to disconnect exactly this sink. It stays 0 until Advise succeeds.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// The connection point calls every advised sink for every event, so each of these methods
        /// checks its own delegate and does nothing when it is null. The arguments reach the
        /// delegate unchanged.
        /// </summary>
        public void DomainFound(DNSSDService service, DNSSDFlags flags, uint ifIndex, string domain) {
            if ((this.m_DomainFoundDelegate != null)) {
                this.m_DomainFoundDelegate(service, flags, ifIndex, domain);
            }
        }
        
        /// <summary>
        /// Same null-checked forwarding as DomainFound. The delegate runs synchronously on the
        /// thread that invoked this method.
        /// </summary>
        public void DomainLost(DNSSDService service, DNSSDFlags flags, uint ifIndex, string domain) {
            if ((this.m_DomainLostDelegate != null)) {
                this.m_DomainLostDelegate(service, flags, ifIndex, domain);
            }
        }
        
        /// <summary>
        /// serviceName, regType and domain arrive as three separate strings; nothing here joins,
        /// parses or checks them.
        /// </summary>
        public void ServiceFound(
                    DNSSDService service, 
                    DNSSDFlags flags, 
                    uint ifIndex, 
                    string serviceName, 
                    string regType, 
                    string domain) {
            if ((this.m_ServiceFoundDelegate != null)) {
                this.m_ServiceFoundDelegate(service, flags, ifIndex, serviceName, regType, domain);
            }
        }
        
        public void ServiceLost(
                    DNSSDService service, 
                    DNSSDFlags flags, 
                    uint ifIndex, 
                    string serviceName, 
                    string regType, 
                    string domain) {
            if ((this.m_ServiceLostDelegate != null)) {
                this.m_ServiceLostDelegate(service, flags, ifIndex, serviceName, regType, domain);
            }
        }
        
        /// <summary>
        /// The port and the TXTRecord object go to the delegate as received; no byte-order
        /// conversion or copying of the record happens here.
        /// </summary>
        public void ServiceResolved(
                    DNSSDService service, 
                    DNSSDFlags flags, 
                    uint ifIndex, 
                    string fullName, 
                    string hostName, 
                    ushort port, 
                    TXTRecord record) {
            if ((this.m_ServiceResolvedDelegate != null)) {
                this.m_ServiceResolvedDelegate(service, flags, ifIndex, fullName, hostName, port, record);
            }
        }
        
        /// <summary>
        /// Unlike the other service callbacks, this one carries no interface index.
        /// </summary>
        public void ServiceRegistered(DNSSDService service, DNSSDFlags flags, string name, string regType, string domain) {
            if ((this.m_ServiceRegisteredDelegate != null)) {
                this.m_ServiceRegisteredDelegate(service, flags, name, regType, domain);
            }
        }
        
        /// <summary>
        /// rdata arrives as a plain object and is passed on without inspection, so its shape is
        /// whatever the COM side supplies for the given rrType.
        /// </summary>
        public void QueryRecordAnswered(
                    DNSSDService service, 
                    DNSSDFlags flags, 
                    uint ifIndex, 
                    string fullName, 
                    DNSSDRRType rrType, 
                    DNSSDRRClass rrClass, 
                    object rdata, 
                    uint ttl) {
            if ((this.m_QueryRecordAnsweredDelegate != null)) {
                this.m_QueryRecordAnsweredDelegate(service, flags, ifIndex, fullName, rrType, rrClass, rdata, ttl);
            }
        }
        
        /// <summary>
        /// The only callback whose first argument is a DNSSDRecord rather than a DNSSDService, and
        /// it carries just the record and the flags.
        /// </summary>
        public void RecordRegistered(DNSSDRecord record, DNSSDFlags flags) {
            if ((this.m_RecordRegisteredDelegate != null)) {
                this.m_RecordRegisteredDelegate(record, flags);
            }
        }
        
        /// <summary>
        /// address comes as a string next to its addressFamily and ttl; none of them is parsed or
        /// validated here.
        /// </summary>
        public void AddressFound(
                    DNSSDService service, 
                    DNSSDFlags flags, 
                    uint ifIndex, 
                    string hostName, 
                    DNSSDAddressFamily addressFamily, 
                    string address, 
                    uint ttl) {
            if ((this.m_AddressFoundDelegate != null)) {
                this.m_AddressFoundDelegate(service, flags, ifIndex, hostName, addressFamily, address, ttl);
            }
        }
        
        /// <summary>
        /// externalAddress is a uint and the two ports are ushort. All nine values are forwarded
        /// without conversion.
        /// </summary>
        public void MappingCreated(
                    DNSSDService service, 
                    DNSSDFlags flags, 
                    uint ifIndex, 
                    uint externalAddress, 
                    DNSSDAddressFamily addressFamily, 
                    DNSSDProtocol protocol, 
                    ushort internalPort, 
                    ushort externalPort, 
                    uint ttl) {
            if ((this.m_MappingCreatedDelegate != null)) {
                this.m_MappingCreatedDelegate(service, flags, ifIndex, externalAddress, addressFamily, protocol, internalPort, externalPort, ttl);
            }
        }
        
        /// <summary>
        /// Carries only the service and a DNSSDError code, with no flags or interface index.
        /// </summary>
        public void OperationFailed(DNSSDService service, DNSSDError error) {
            if ((this.m_OperationFailedDelegate != null)) {
                this.m_OperationFailedDelegate(service, error);
            }
        }
        
        /// <summary>
        /// Internal, so only code in this assembly, such as the provider's add_ methods, can create
        /// sinks. The assignments match the fields' default values: cookie 0 and every delegate
        /// null, so a fresh sink forwards nothing until one delegate is set.
        /// </summary>
        internal _IDNSSDEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_DomainFoundDelegate = null;
            this.m_DomainLostDelegate = null;
            this.m_ServiceFoundDelegate = null;
            this.m_ServiceLostDelegate = null;
            this.m_ServiceResolvedDelegate = null;
            this.m_ServiceRegisteredDelegate = null;
            this.m_QueryRecordAnsweredDelegate = null;
            this.m_RecordRegisteredDelegate = null;
            this.m_AddressFoundDelegate = null;
            this.m_MappingCreatedDelegate = null;
            this.m_OperationFailedDelegate = null;
        }
    }
    
    internal sealed partial class _IDNSSDEvents_EventProvider : _IDNSSDEvents_Event, System.IDisposable {
        
        // Private implementation 
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// Holds every advised sink across all eleven event types, in subscription order. It is
        /// null before the first add_ and again after the last remove_, and each remove_ treats
        /// null as nothing to do.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        //  The connection point object for which we are the event provider. 
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        //  Create the connection point and initializes everything. 
        private void Init() {
            // Runs lazily from the first add_ call, and again after the last sink was removed, so
            // it always builds a new helper list. The GUID is the IID of the event interface whose
            // connection point is requested.
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            System.Guid tmpGuid = typeof(_IDNSSDEvents).GUID;
            // If FindConnectionPoint throws, m_ConnectionPoint stays null. The exception reaches
            // the add_ caller, and the next add_ call tries Init again.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out tempConnectionPoint);
            m_ConnectionPoint = tempConnectionPoint;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        // 
        //  Events available for sinking.
        // 
        public void add_DomainFound(_IDNSSDEvents_DomainFoundEventHandler handler) {
            // Locking on the provider itself serializes all twenty-two add_ and remove_ methods,
            // since they share the sink list and connection point. Enter sits outside the try, so
            // Exit in finally runs only when the lock was taken.
            System.Threading.Monitor.Enter(this);
            try {
                // A null connection point means no sink is currently advised, either before the
                // first subscription or after the last removal cleared it.
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                // Each call makes its own sink, even for a handler already added. Adding the same
                // handler twice gives two sinks, two cookies and two calls per event, and each
                // remove_ call takes away one of them.
                _IDNSSDEvents_SinkHelper helper = new _IDNSSDEvents_SinkHelper();
                int cookie = 0;
                // Advise comes before the sink is stored, so if it throws, the finally still
                // releases the lock and the sink never enters the list.
                m_ConnectionPoint.Advise(helper, out cookie);
                // The cookie is kept on the sink itself so that a remove_ call can Unadvise it
                // using only the list entry.
                helper.m_dwCookie = cookie;
                helper.m_DomainFoundDelegate = handler;
                // Appending keeps subscription order, so the remove_ scan finds the oldest
                // matching sink first.
                m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Disconnects one DomainFound subscription. It scans from index 0 for the first sink whose
        /// DomainFound delegate equals handler; other sinks, including those of other event types,
        /// are left alone. A handler that was never added, or a provider with no list, makes this a
        /// no-op.
        /// </summary>
        public void remove_DomainFound(_IDNSSDEvents_DomainFoundEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((null != m_aEventSinkHelpers)) {
                    int count;
                    // count covers the sinks of every event type, not just DomainFound. It is
                    // taken before removal and is not refreshed, which works because the loop
                    // exits right after removing.
                    count = m_aEventSinkHelpers.Count;
                    int index;
                    index = 0;
                    // With count 0 the do-while would read index 0 of an empty list, so the loop
                    // starts only when there is at least one sink. An empty list can occur if
                    // Advise threw right after Init.
                    if ((0 < count)) {
                        do {
                            _IDNSSDEvents_SinkHelper helper;
                            helper = ((_IDNSSDEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            // The null test skips sinks that belong to other event types. Delegate
                            // Equals compares target and method, so a new delegate built from the
                            // same method on the same object matches the one passed to add_.
                            if (((null != helper.m_DomainFoundDelegate) 
                                        && helper.m_DomainFoundDelegate.Equals(handler))) {
                                // The sink leaves the list before Unadvise is called, so the list
                                // no longer holds it even if Unadvise throws.
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // A count above 1 means sinks for this or other events remain on
                                // the connection point, so it must stay connected.
                                if ((1 < count)) {
                                    break;
                                }
                                // With three sinks, count is 3, so removing one breaks above and
                                // leaves two connected. With one sink, count is 1, so the
                                // connection point's runtime callable wrapper is released here.
                                // Clearing both fields makes the next add_ call run Init again and
                                // makes later remove_ calls return at once.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            // Reached only when this sink did not match. For example, with count 2
                            // and the match at index 1, index goes 0 then 1, and the second pass
                            // removes it. If nothing matches, the loop ends when index reaches
                            // count.
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same subscription steps as add_DomainFound, but the new sink carries only
        /// m_DomainLostDelegate, so it forwards only DomainLost calls.
        /// </summary>
        public void add_DomainLost(_IDNSSDEvents_DomainLostEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDNSSDEvents_SinkHelper helper = new _IDNSSDEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_DomainLostDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Matches only on m_DomainLostDelegate, so a sink holding the same handler for another
        /// event type is not touched. Teardown of the connection point follows the same count rule
        /// as remove_DomainFound.
        /// </summary>
        public void remove_DomainLost(_IDNSSDEvents_DomainLostEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((null != m_aEventSinkHelpers)) {
                    int count;
                    count = m_aEventSinkHelpers.Count;
                    int index;
                    index = 0;
                    if ((0 < count)) {
                        do {
                            _IDNSSDEvents_SinkHelper helper;
                            helper = ((_IDNSSDEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((null != helper.m_DomainLostDelegate) 
                                        && helper.m_DomainLostDelegate.Equals(handler))) {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((1 < count)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// The sink made here is separate from any ServiceLost sink, even when both wrap methods of
        /// the same object, so each has its own cookie and is removed on its own.
        /// </summary>
        public void add_ServiceFound(_IDNSSDEvents_ServiceFoundEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDNSSDEvents_SinkHelper helper = new _IDNSSDEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ServiceFoundDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// count includes sinks of all event types. Removing the last ServiceFound sink therefore
        /// keeps the connection point alive while any other sink remains; only the overall last
        /// removal releases it.
        /// </summary>
        public void remove_ServiceFound(_IDNSSDEvents_ServiceFoundEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((null != m_aEventSinkHelpers)) {
                    int count;
                    count = m_aEventSinkHelpers.Count;
                    int index;
                    index = 0;
                    if ((0 < count)) {
                        do {
                            _IDNSSDEvents_SinkHelper helper;
                            helper = ((_IDNSSDEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((null != helper.m_ServiceFoundDelegate) 
                                        && helper.m_ServiceFoundDelegate.Equals(handler))) {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((1 < count)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// The steps run in order: lock, lazy Init, Advise, then store the cookie and
        /// m_ServiceLostDelegate. The sink joins the list only after Advise succeeds.
        /// </summary>
        public void add_ServiceLost(_IDNSSDEvents_ServiceLostEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDNSSDEvents_SinkHelper helper = new _IDNSSDEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ServiceLostDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes at most one sink per call and then breaks, so a handler added twice needs two
        /// calls to be fully removed.
        /// </summary>
        public void remove_ServiceLost(_IDNSSDEvents_ServiceLostEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((null != m_aEventSinkHelpers)) {
                    int count;
                    count = m_aEventSinkHelpers.Count;
                    int index;
                    index = 0;
                    if ((0 < count)) {
                        do {
                            _IDNSSDEvents_SinkHelper helper;
                            helper = ((_IDNSSDEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((null != helper.m_ServiceLostDelegate) 
                                        && helper.m_ServiceLostDelegate.Equals(handler))) {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((1 < count)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Every advised sink, of any event type, receives each ServiceResolved call from the
        /// connection point; only sinks created here pass it on.
        /// </summary>
        public void add_ServiceResolved(_IDNSSDEvents_ServiceResolvedEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDNSSDEvents_SinkHelper helper = new _IDNSSDEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ServiceResolvedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// If the handler is not found, the loop walks all count sinks and leaves the list and
        /// connection point as they were.
        /// </summary>
        public void remove_ServiceResolved(_IDNSSDEvents_ServiceResolvedEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((null != m_aEventSinkHelpers)) {
                    int count;
                    count = m_aEventSinkHelpers.Count;
                    int index;
                    index = 0;
                    if ((0 < count)) {
                        do {
                            _IDNSSDEvents_SinkHelper helper;
                            helper = ((_IDNSSDEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((null != helper.m_ServiceResolvedDelegate) 
                                        && helper.m_ServiceResolvedDelegate.Equals(handler))) {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((1 < count)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Init also runs here when this is the first subscription of any event type, so
        /// registration events can be the only ones subscribed.
        /// </summary>
        public void add_ServiceRegistered(_IDNSSDEvents_ServiceRegisteredEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDNSSDEvents_SinkHelper helper = new _IDNSSDEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ServiceRegisteredDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Unadvise uses the cookie saved when the sink was added, so only that sink is
        /// disconnected from the COM object.
        /// </summary>
        public void remove_ServiceRegistered(_IDNSSDEvents_ServiceRegisteredEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((null != m_aEventSinkHelpers)) {
                    int count;
                    count = m_aEventSinkHelpers.Count;
                    int index;
                    index = 0;
                    if ((0 < count)) {
                        do {
                            _IDNSSDEvents_SinkHelper helper;
                            helper = ((_IDNSSDEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((null != helper.m_ServiceRegisteredDelegate) 
                                        && helper.m_ServiceRegisteredDelegate.Equals(handler))) {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((1 < count)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// The stored delegate receives rdata as an untyped object, exactly as the sink gets it.
        /// </summary>
        public void add_QueryRecordAnswered(_IDNSSDEvents_QueryRecordAnsweredEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDNSSDEvents_SinkHelper helper = new _IDNSSDEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_QueryRecordAnsweredDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// After ReleaseComObject on the last removal, m_ConnectionPoint is set to null, so no
        /// later call reaches the released wrapper.
        /// </summary>
        public void remove_QueryRecordAnswered(_IDNSSDEvents_QueryRecordAnsweredEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((null != m_aEventSinkHelpers)) {
                    int count;
                    count = m_aEventSinkHelpers.Count;
                    int index;
                    index = 0;
                    if ((0 < count)) {
                        do {
                            _IDNSSDEvents_SinkHelper helper;
                            helper = ((_IDNSSDEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((null != helper.m_QueryRecordAnsweredDelegate) 
                                        && helper.m_QueryRecordAnsweredDelegate.Equals(handler))) {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((1 < count)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Handlers added here take a DNSSDRecord and flags rather than a service.
        /// </summary>
        public void add_RecordRegistered(_IDNSSDEvents_RecordRegisteredEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDNSSDEvents_SinkHelper helper = new _IDNSSDEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_RecordRegisteredDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same first-match removal. Because delegates are compared with Equals, a separately
        /// written lambda with the same body is a different method and does not match the one
        /// added.
        /// </summary>
        public void remove_RecordRegistered(_IDNSSDEvents_RecordRegisteredEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((null != m_aEventSinkHelpers)) {
                    int count;
                    count = m_aEventSinkHelpers.Count;
                    int index;
                    index = 0;
                    if ((0 < count)) {
                        do {
                            _IDNSSDEvents_SinkHelper helper;
                            helper = ((_IDNSSDEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((null != helper.m_RecordRegisteredDelegate) 
                                        && helper.m_RecordRegisteredDelegate.Equals(handler))) {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((1 < count)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Runs under the same lock as every other add_ and remove_, so concurrent subscriptions to
        /// different events never interleave their list updates.
        /// </summary>
        public void add_AddressFound(_IDNSSDEvents_AddressFoundEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDNSSDEvents_SinkHelper helper = new _IDNSSDEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_AddressFoundDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// RemoveAt uses the index just read, and the loop breaks right after, so the shift of
        /// later entries is never read within this call.
        /// </summary>
        public void remove_AddressFound(_IDNSSDEvents_AddressFoundEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((null != m_aEventSinkHelpers)) {
                    int count;
                    count = m_aEventSinkHelpers.Count;
                    int index;
                    index = 0;
                    if ((0 < count)) {
                        do {
                            _IDNSSDEvents_SinkHelper helper;
                            helper = ((_IDNSSDEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((null != helper.m_AddressFoundDelegate) 
                                        && helper.m_AddressFoundDelegate.Equals(handler))) {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((1 < count)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// m_dwCookie is set before the sink is listed, because remove_MappingCreated reads it from
        /// the list entry to Unadvise.
        /// </summary>
        public void add_MappingCreated(_IDNSSDEvents_MappingCreatedEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDNSSDEvents_SinkHelper helper = new _IDNSSDEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_MappingCreatedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Suppose sinks for MappingCreated and OperationFailed give count 2. Removing the
        /// MappingCreated one breaks because count is above 1, and the connection point is released
        /// only when the OperationFailed one is removed later.
        /// </summary>
        public void remove_MappingCreated(_IDNSSDEvents_MappingCreatedEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((null != m_aEventSinkHelpers)) {
                    int count;
                    count = m_aEventSinkHelpers.Count;
                    int index;
                    index = 0;
                    if ((0 < count)) {
                        do {
                            _IDNSSDEvents_SinkHelper helper;
                            helper = ((_IDNSSDEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((null != helper.m_MappingCreatedDelegate) 
                                        && helper.m_MappingCreatedDelegate.Equals(handler))) {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((1 < count)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// An OperationFailed subscription is an ordinary sink like the others, and on its own it
        /// is enough to keep the connection point advised.
        /// </summary>
        public void add_OperationFailed(_IDNSSDEvents_OperationFailedEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((m_ConnectionPoint == null)) {
                    this.Init();
                }
                _IDNSSDEvents_SinkHelper helper = new _IDNSSDEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_OperationFailedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Matches on m_OperationFailedDelegate only. Whichever removal takes out the last sink of
        /// any kind releases the connection point and clears the list.
        /// </summary>
        public void remove_OperationFailed(_IDNSSDEvents_OperationFailedEventHandler handler) {
            System.Threading.Monitor.Enter(this);
            try {
                if ((null != m_aEventSinkHelpers)) {
                    int count;
                    count = m_aEventSinkHelpers.Count;
                    int index;
                    index = 0;
                    if ((0 < count)) {
                        do {
                            _IDNSSDEvents_SinkHelper helper;
                            helper = ((_IDNSSDEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                            if (((null != helper.m_OperationFailedDelegate) 
                                        && helper.m_OperationFailedDelegate.Equals(handler))) {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if ((1 < count)) {
                                    break;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < count));
                    }
                }
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Only stores the container, cast to IConnectionPointContainer; an object that does not
        /// support that interface makes the cast throw InvalidCastException here. No connection
        /// point is looked up until the first add_ call.
        /// </summary>
        public _IDNSSDEvents_EventProvider(object container) {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(container));
        }
        
        /// <summary>
        /// Runs Finalize directly and then calls GC.SuppressFinalize, so the runtime does not run
        /// the finalizer for this object later.
        /// </summary>
        public void Dispose() {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}
