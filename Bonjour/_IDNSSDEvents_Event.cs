namespace Bonjour {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The events of _IDNSSDEvents as .NET events. The attribute names the provider that the
    /// runtime creates over a COM object to subscribe these events; nothing else creates it.
    /// </summary>
    [ComEventInterface(typeof(_IDNSSDEvents), typeof(_IDNSSDEvents_EventProvider))]
    [ComVisible(false)]
    public interface _IDNSSDEvents_Event {
        
        event _IDNSSDEvents_DomainFoundEventHandler DomainFound;
        
        event _IDNSSDEvents_DomainLostEventHandler DomainLost;
        
        event _IDNSSDEvents_ServiceFoundEventHandler ServiceFound;
        
        event _IDNSSDEvents_ServiceLostEventHandler ServiceLost;
        
        event _IDNSSDEvents_ServiceResolvedEventHandler ServiceResolved;
        
        event _IDNSSDEvents_ServiceRegisteredEventHandler ServiceRegistered;
        
        event _IDNSSDEvents_QueryRecordAnsweredEventHandler QueryRecordAnswered;
        
        event _IDNSSDEvents_RecordRegisteredEventHandler RecordRegistered;
        
        event _IDNSSDEvents_AddressFoundEventHandler AddressFound;
        
        event _IDNSSDEvents_MappingCreatedEventHandler MappingCreated;
        
        event _IDNSSDEvents_OperationFailedEventHandler OperationFailed;
    }
}
