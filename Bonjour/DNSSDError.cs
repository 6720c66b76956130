/*
 * Error codes that reach OperationFailed handlers as DNSSDError. Zero means success, and failures
 * are negative values. The enum is int-based, so a code from the COM side that has no member here
 * still converts but prints as its number.
 */
namespace Bonjour {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("3B0059E7-5297-4301-9AAB-1522F31EC8A7")]
    public enum DNSSDError {
        
        kDNSSDError_NoError = 0,
        
        /// <summary>
        /// Unknown, -65537, is the top of the failure range. Each code below it is at least one
        /// lower, down to PollingMode at -65567.
        /// </summary>
        kDNSSDError_Unknown = -65537,
        
        kDNSSDError_NoSuchName = -65538,
        
        kDNSSDError_NoMemory = -65539,
        
        kDNSSDError_BadParam = -65540,
        
        kDNSSDError_BadReference = -65541,
        
        kDNSSDError_BadState = -65542,
        
        kDNSSDError_BadFlags = -65543,
        
        kDNSSDError_Unsupported = -65544,
        
        kDNSSDError_NotInitialized = -65545,
        
        kDNSSDError_AlreadyRegistered = -65547,
        
        kDNSSDError_NameConflict = -65548,
        
        kDNSSDError_Invalid = -65549,
        
        kDNSSDError_Firewall = -65550,
        
        kDNSSDError_Incompatible = -65551,
        
        kDNSSDError_BadInterfaceIndex = -65552,
        
        kDNSSDError_Refused = -65553,
        
        kDNSSDError_NoSuchRecord = -65554,
        
        kDNSSDError_NoAuth = -65555,
        
        kDNSSDError_NoSuchKey = -65556,
        
        kDNSSDError_NATTraversal = -65557,
        
        kDNSSDError_DoubleNAT = -65558,
        
        kDNSSDError_BadTime = -65559,
        
        kDNSSDError_BadSig = -65560,
        
        kDNSSDError_BadKey = -65561,
        
        kDNSSDError_Transient = -65562,
        
        kDNSSDError_ServiceNotRunning = -65563,
        
        kDNSSDError_NATPortMappingUnsupported = -65564,
        
        kDNSSDError_NATPortMappingDisabled = -65565,
        
        kDNSSDError_NoRouter = -65566,
        
        kDNSSDError_PollingMode = -65567,
    }
}
