namespace Bonjour {
    
    
    /// <summary>
    /// The service object a callback reports on. Only its type is used here: callbacks pass it through and no member is called.
    /// </summary>
    public interface DNSSDService {
    }
}
