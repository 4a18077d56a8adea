using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Description;
using Torritix.SupportAssist.Client.WebServiceInfrastructure;

namespace Torritix.SupportAssist.Client.Example
{
    /// <summary>
    /// Contract of the stand-in service in stubs/.
    /// </summary>
    [ServiceContract]
    public interface IEchoService
    {
        /// <summary>
        /// Gives <paramref name="text"/> back.
        /// </summary>
        [OperationContract]
        string Echo(string text);
    }

    /// <summary>
    /// Calls Echo through the web service infrastructure, then prints the SATD gateway E-Api key.
    /// Arguments: url, text and environment name.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : "https://localhost:8443/EchoService";
            string text = args.Length > 1 ? args[1] : "Hello from SupportAssist";
            string environment = args.Length > 2 ? args[2] : "SIT";

            Trace.Listeners.Add(new ConsoleTraceListener());
            // true turns on tracing of each request and reply. The console listener added above is
            // what makes that trace visible.
            var factory = new WebServiceChannelFactory(new IEndpointBehavior[] { new WebServiceMessageBehavior(true) });
            // Invoke and Dispose come from WebServiceChannel. The cast throws InvalidCastException
            // if the factory returns another channel type.
            using (var channel = (WebServiceChannel<IEchoService>)factory.CreateServiceChannel<IEchoService>(new SecureBasicHttpBindingProvider(), url))
            {
                Console.WriteLine("Answer: " + channel.Invoke(service => service.Echo(text)));
            }
            // A name other than SIT, UAT or PROD, such as DEV, throws ArgumentException.
            Console.WriteLine($"SATD gateway E-Api key for {environment}: " + new EApiKeyProvider().GetSatdGatewayApiKey(environment));
        }
    }
}
