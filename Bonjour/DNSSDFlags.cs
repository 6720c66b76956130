/*
 * Option and status bits passed with every event except OperationFailed. Each member is a distinct
 * power of two, so they combine with bitwise OR; for example, MoreComing | Shared is 17. The enum
 * has no Flags attribute, so such a combination prints as a number.
 */
namespace Bonjour {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("4085DD59-D0E1-4EFE-B6EE-DDBF7631B9C0")]
    public enum DNSSDFlags {
        
        kDNSSDFlagsMoreComing = 1,
        
        kDNSSDFlagsDefault = 4,
        
        kDNSSDFlagsNoAutoRename = 8,
        
        kDNSSDFlagsShared = 16,
        
        kDNSSDFlagsUnique = 32,
        
        kDNSSDFlagsBrowseDomains = 64,
        
        kDNSSDFlagsRegistrationDomains = 128,
        
        kDNSSDFlagsLongLivedQuery = 256,
        
        kDNSSDFlagsAllowRemoteQuery = 512,
        
        kDNSSDFlagsForceMulticast = 1024,
        
        kDNSSDFlagsForce = 2048,
        
        kDNSSDFlagsReturnIntermediates = 4096,
        
        kDNSSDFlagsNonBrowsable = 8192,
    }
}
