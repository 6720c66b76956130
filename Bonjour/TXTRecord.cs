namespace Bonjour {
    
    
    /// <summary>
    /// The TXT record of a resolved service. Only its type is used here: callbacks pass it through and no member is called.
    /// </summary>
    public interface TXTRecord {
    }
}
