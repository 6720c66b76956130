namespace Bonjour {
    
    
    /// <summary>
    /// A record registered through the service. Only its type is used here: callbacks pass it through and no member is called.
    /// </summary>
    public interface DNSSDRecord {
    }
}
