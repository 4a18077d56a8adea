using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
namespace Torritix.SupportAssist.Client.WebServiceInfrastructure
{
    /// <summary>
    /// Provide Binding mechanism for Https
    /// </summary>
    public class SecureBasicHttpBindingProvider : IBindingProvider
    {
        /// <inheritdoc />>
        public Binding GetBinding()
        {
            //Since we are using MTU Over several services, read timeout and write 
            //timeout should exist for all the endpoints. 
            //Since we are hard coding the binding, Adding application config for MTU Over is not added
            BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            // These limits remove the practical size cap. With Buffered transfer, a whole large
            // message is held in memory.
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.SendTimeout = TimeSpan.FromMinutes(10);
            // A MaxValue receive timeout means an idle receive never times out. Only SendTimeout
            // bounds a call.
            binding.ReceiveTimeout = TimeSpan.MaxValue;
            binding.TransferMode = TransferMode.Buffered;
            binding.UseDefaultWebProxy = true;
            return binding;
        }
        /// <inheritdoc />>
        public IEndpointBehavior GetBindingEndpointBehavior()
        {
            // Null means no binding-specific behavior. WebServiceChannelFactory checks for null
            // before adding it.
            return null;
        }
    }
}
