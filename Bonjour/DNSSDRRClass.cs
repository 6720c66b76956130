/*
 * Resource record class for QueryRecordAnswered; only the Internet class, 1, is defined.
 */
namespace Bonjour {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("72BF3EC3-19BC-47E5-8D95-3B73FF37D893")]
    public enum DNSSDRRClass {
        
        kDNSSDClass_IN = 1,
    }
}
