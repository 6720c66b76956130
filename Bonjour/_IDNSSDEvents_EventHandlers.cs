/*
 * Delegate types that subscribers attach to the provider's events and that its add_ and remove_
 * methods receive. Each parameter list matches its callback exactly, so a handler lambda must name
 * every parameter, even ones it ignores, as the tests do with s, f and i.
 */
namespace Bonjour {
    
    
    /// <summary>
    /// One delegate per callback of _IDNSSDEvents, with the same signature, so each sink method
    /// forwards its arguments unchanged.
    /// </summary>
    public delegate void _IDNSSDEvents_DomainFoundEventHandler(DNSSDService service, DNSSDFlags flags, uint ifIndex, string domain);
    
    public delegate void _IDNSSDEvents_DomainLostEventHandler(DNSSDService service, DNSSDFlags flags, uint ifIndex, string domain);
    
    public delegate void _IDNSSDEvents_ServiceFoundEventHandler(DNSSDService service, DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain);
    
    public delegate void _IDNSSDEvents_ServiceLostEventHandler(DNSSDService service, DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain);
    
    /// <summary>
    /// record may be null and is passed on without checks.
    /// </summary>
    public delegate void _IDNSSDEvents_ServiceResolvedEventHandler(DNSSDService service, DNSSDFlags flags, uint ifIndex, string fullName, string hostName, ushort port, TXTRecord record);
    
    public delegate void _IDNSSDEvents_ServiceRegisteredEventHandler(DNSSDService service, DNSSDFlags flags, string name, string regType, string domain);
    
    /// <summary>
    /// rdata is typed object, so handlers must cast it themselves; the tests pass a string.
    /// </summary>
    public delegate void _IDNSSDEvents_QueryRecordAnsweredEventHandler(DNSSDService service, DNSSDFlags flags, uint ifIndex, string fullName, DNSSDRRType rrType, DNSSDRRClass rrClass, object rdata, uint ttl);
    
    /// <summary>
    /// Has no service parameter; the record argument takes its place.
    /// </summary>
    public delegate void _IDNSSDEvents_RecordRegisteredEventHandler(DNSSDRecord record, DNSSDFlags flags);
    
    public delegate void _IDNSSDEvents_AddressFoundEventHandler(DNSSDService service, DNSSDFlags flags, uint ifIndex, string hostName, DNSSDAddressFamily addressFamily, string address, uint ttl);
    
    public delegate void _IDNSSDEvents_MappingCreatedEventHandler(DNSSDService service, DNSSDFlags flags, uint ifIndex, uint externalAddress, DNSSDAddressFamily addressFamily, DNSSDProtocol protocol, ushort internalPort, ushort externalPort, uint ttl);
    
    /// <summary>
    /// Carries no flags or ifIndex, only the service and the error code.
    /// </summary>
    public delegate void _IDNSSDEvents_OperationFailedEventHandler(DNSSDService service, DNSSDError error);
}
