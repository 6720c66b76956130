/*
 * Builds the event provider over an event source, subscribes handlers, raises DomainFound,
 * ServiceFound and OperationFailed with the command-line values, then shows how the advised sink
 * count follows the removal of a handler and the disposal of the provider.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Bonjour.Stubs;

namespace Bonjour.Example
{
    // Subscribes to the events of a DNS-SD event source the way the runtime does for a COM
    // object: the [ComEventInterface] attribute names the provider, which is created over the
    // source. The source here is the stand-in from stubs/.
    // Usage: BonjourExample <serviceName> <regType> <domain> <errorCode>
    class Program
    {
        static int Main(string[] args)
        {
            // Exit code 2 for a wrong argument count; 0 after a full run.
            if (args.Length != 4)
            {
                Console.Error.WriteLine("Usage: BonjourExample <serviceName> <regType> <domain> <errorCode>");
                return 2;
            }
            DNSSDEventSource source = new DNSSDEventSource();
            ComEventInterfaceAttribute attr = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(
                typeof(_IDNSSDEvents_Event), typeof(ComEventInterfaceAttribute));
            // Creates the provider type named by the attribute and passes the source to its
            // constructor; NonPublic lets the lookup reach a constructor that is not public.
            _IDNSSDEvents_Event events = (_IDNSSDEvents_Event)Activator.CreateInstance(attr.EventProvider,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { source }, null);

            _IDNSSDEvents_ServiceFoundEventHandler first = (s, f, i, name, type, domain) =>
                Console.WriteLine("ServiceFound (1st handler): {0} {1} {2} flags={3} if={4}", name, type, domain, f, i);
            _IDNSSDEvents_ServiceFoundEventHandler second = (s, f, i, name, type, domain) =>
                Console.WriteLine("ServiceFound (2nd handler): {0} {1} {2}", name, type, domain);
            events.DomainFound += (s, f, i, domain) => Console.WriteLine("DomainFound: {0}", domain);
            events.ServiceFound += first;
            events.ServiceFound += second;
            events.OperationFailed += (s, error) => Console.WriteLine("OperationFailed: {0}", error);
            // One sink per handler added, so this prints 4: DomainFound, two ServiceFound and
            // OperationFailed.
            Console.WriteLine("Sinks advised: {0}", source.AdvisedCount);

            source.Raise("DomainFound", null, DNSSDFlags.kDNSSDFlagsDefault, 1u, args[2]);
            source.Raise("ServiceFound", null, DNSSDFlags.kDNSSDFlagsMoreComing, 1u, args[0], args[1], args[2]);
            // int.Parse throws on a non-integer fourth argument; a number with no named DNSSDError
            // value prints as the number itself.
            source.Raise("OperationFailed", null, (DNSSDError)int.Parse(args[3]));

            events.ServiceFound -= first;
            // Only the first handler's sink is unadvised, so the count drops to 3 and the next
            // ServiceFound prints only the 2nd handler's line.
            Console.WriteLine("After removing the 1st ServiceFound handler, sinks advised: {0}", source.AdvisedCount);
            source.Raise("ServiceFound", null, DNSSDFlags.kDNSSDFlagsDefault, 2u, args[0], args[1], args[2]);

            ((IDisposable)events).Dispose();
            Console.WriteLine("After Dispose, sinks advised: {0}", source.AdvisedCount);
            return 0;
        }
    }
}
