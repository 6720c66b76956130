/*
 * Transport codes for MappingCreated events, UDP as 16 and TCP as 32.
 */
namespace Bonjour {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("98FB4702-7374-4B16-A8DB-AD35BFB8364D")]
    public enum DNSSDProtocol {
        
        kDNSSDProtocol_UDP = 16,
        
        kDNSSDProtocol_TCP = 32,
    }
}
