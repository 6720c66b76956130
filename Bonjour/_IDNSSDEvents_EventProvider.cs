/*
 * Routes subscriptions made through the _IDNSSDEvents_Event interface to the add_ and remove_
 * methods for each callback, which keep a list of sink helpers, each advised on the connection
 * point under a cookie. Finalize walks that list, unadvises every cookie and releases the
 * connection point, after which the provider holds neither. The list, the connection point and the
 * cookies are shared state, so every change to them runs under the lock on this.
 */
namespace Bonjour {
    
    
    /// <summary>
    /// Joins each event of _IDNSSDEvents_Event to the provider's add_/remove_ methods, and holds the
    /// cleanup that Dispose() runs.
    /// </summary>
    internal sealed partial class _IDNSSDEvents_EventProvider {
        
        /// <summary>
        /// Explicit implementations, so these events are reachable only through an
        /// _IDNSSDEvents_Event reference, which is how the example and the tests obtain the
        /// provider.
        /// </summary>
        event _IDNSSDEvents_DomainFoundEventHandler _IDNSSDEvents_Event.DomainFound {
            add { add_DomainFound(value); }
            remove { remove_DomainFound(value); }
        }
        
        event _IDNSSDEvents_DomainLostEventHandler _IDNSSDEvents_Event.DomainLost {
            add { add_DomainLost(value); }
            remove { remove_DomainLost(value); }
        }
        
        event _IDNSSDEvents_ServiceFoundEventHandler _IDNSSDEvents_Event.ServiceFound {
            add { add_ServiceFound(value); }
            remove { remove_ServiceFound(value); }
        }
        
        event _IDNSSDEvents_ServiceLostEventHandler _IDNSSDEvents_Event.ServiceLost {
            add { add_ServiceLost(value); }
            remove { remove_ServiceLost(value); }
        }
        
        event _IDNSSDEvents_ServiceResolvedEventHandler _IDNSSDEvents_Event.ServiceResolved {
            add { add_ServiceResolved(value); }
            remove { remove_ServiceResolved(value); }
        }
        
        event _IDNSSDEvents_ServiceRegisteredEventHandler _IDNSSDEvents_Event.ServiceRegistered {
            add { add_ServiceRegistered(value); }
            remove { remove_ServiceRegistered(value); }
        }
        
        event _IDNSSDEvents_QueryRecordAnsweredEventHandler _IDNSSDEvents_Event.QueryRecordAnswered {
            add { add_QueryRecordAnswered(value); }
            remove { remove_QueryRecordAnswered(value); }
        }
        
        event _IDNSSDEvents_RecordRegisteredEventHandler _IDNSSDEvents_Event.RecordRegistered {
            add { add_RecordRegistered(value); }
            remove { remove_RecordRegistered(value); }
        }
        
        event _IDNSSDEvents_AddressFoundEventHandler _IDNSSDEvents_Event.AddressFound {
            add { add_AddressFound(value); }
            remove { remove_AddressFound(value); }
        }
        
        event _IDNSSDEvents_MappingCreatedEventHandler _IDNSSDEvents_Event.MappingCreated {
            add { add_MappingCreated(value); }
            remove { remove_MappingCreated(value); }
        }
        
        event _IDNSSDEvents_OperationFailedEventHandler _IDNSSDEvents_Event.OperationFailed {
            add { add_OperationFailed(value); }
            remove { remove_OperationFailed(value); }
        }
        
        /// <summary>
        /// The finalizer's cleanup: unadvises every sink still listed, releases the connection point
        /// and drops the list, under the same lock as add_ and remove_. Lets no exception out.
        /// </summary>
        public void Finalize() {
            // Taken before the check below so that no add_ or remove_ can advise or drop a sink
            // while the list is being walked.
            System.Threading.Monitor.Enter(this);
            try {
                // Null once cleanup has run, so a second call does nothing.
                if ((m_ConnectionPoint != null)) {
                    // Kept in a local so the object can still be released after the field is
                    // cleared.
                    System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPoint = m_ConnectionPoint;
                    foreach (_IDNSSDEvents_SinkHelper helper in m_aEventSinkHelpers) {
                        // The cookie each helper got when it was advised is what identifies its
                        // sink to Unadvise. If a call throws, the loop stops there and the steps
                        // after it are skipped.
                        connectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(connectionPoint);
                }
            }
            catch (System.Exception) {
            }
            finally {
                // Runs even when an exception was swallowed above, so the lock is never left held.
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
