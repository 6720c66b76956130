namespace Bonjour {
    
    
    /// <summary>
    /// DNS resource record types (RFC 1035 and later); QueryRecordAnswered reports each record's
    /// type with this enum. A type without a member still casts to it.
    /// </summary>
    public enum DNSSDRRType {
        
        kDNSSDType_A = 1,
        
        kDNSSDType_NS = 2,
        
        kDNSSDType_CNAME = 5,
        
        kDNSSDType_PTR = 12,
        
        kDNSSDType_TXT = 16,
        
        kDNSSDType_AAAA = 28,
        
        kDNSSDType_SRV = 33,
    }
}
