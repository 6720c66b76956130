/*
 * Address family codes, IPv4 as 1 and IPv6 as 2, carried by AddressFound and MappingCreated
 * events.
 */
namespace Bonjour {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("30CDF335-CA52-4B17-AFF2-E83C64C450D4")]
    public enum DNSSDAddressFamily {
        
        kDNSSDAddressFamily_IPv4 = 1,
        
        kDNSSDAddressFamily_IPv6 = 2,
    }
}
