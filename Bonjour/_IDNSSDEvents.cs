/*
 * Declares the callbacks a DNS-SD event source makes on every advised sink: one method per kind of
 * result, and OperationFailed for errors. Being IDispatch-based, the source reaches these methods
 * by late binding rather than through a vtable.
 */
namespace Bonjour {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The source interface of the event source. Its GUID is the IID the provider passes to
    /// FindConnectionPoint, and every advised sink implements it.
    /// </summary>
    [Guid("21AE8D7F-D5FE-45CF-B632-CFA2C2C6B498")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IDNSSDEvents {
        
        void DomainFound(DNSSDService service, DNSSDFlags flags, uint ifIndex, string domain);
        
        void DomainLost(DNSSDService service, DNSSDFlags flags, uint ifIndex, string domain);
        
        void ServiceFound(DNSSDService service, DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain);
        
        void ServiceLost(DNSSDService service, DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain);
        
        /// <summary>
        /// record is handed on as given; the tests raise it as null and handlers receive null.
        /// </summary>
        void ServiceResolved(DNSSDService service, DNSSDFlags flags, uint ifIndex, string fullName, string hostName, ushort port, TXTRecord record);
        
        void ServiceRegistered(DNSSDService service, DNSSDFlags flags, string name, string regType, string domain);
        
        void QueryRecordAnswered(DNSSDService service, DNSSDFlags flags, uint ifIndex, string fullName, DNSSDRRType rrType, DNSSDRRClass rrClass, object rdata, uint ttl);
        
        /// <summary>
        /// The only callback that identifies its operation by a DNSSDRecord rather than a
        /// DNSSDService, and it has no ifIndex.
        /// </summary>
        void RecordRegistered(DNSSDRecord record, DNSSDFlags flags);
        
        void AddressFound(DNSSDService service, DNSSDFlags flags, uint ifIndex, string hostName, DNSSDAddressFamily addressFamily, string address, uint ttl);
        
        /// <summary>
        /// externalAddress comes as a uint here, while AddressFound gives its address as a string.
        /// </summary>
        void MappingCreated(DNSSDService service, DNSSDFlags flags, uint ifIndex, uint externalAddress, DNSSDAddressFamily addressFamily, DNSSDProtocol protocol, ushort internalPort, ushort externalPort, uint ttl);
        
        void OperationFailed(DNSSDService service, DNSSDError error);
    }
}
