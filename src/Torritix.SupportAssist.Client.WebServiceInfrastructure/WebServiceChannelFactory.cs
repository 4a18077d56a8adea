using Torritix.SupportAssist.Client.Logger;
using Torritix.SupportAssist.Client.SecurityHelper;
using Torritix.SupportAssist.Client.SecurityHelper.CertificateUtilityExtn;
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;

namespace Torritix.SupportAssist.Client.WebServiceInfrastructure
{
    /// <summary>
    /// Implements IWebServiceChannelFactory to get generic client proxy to WCF service.
    /// </summary>
    /// <remarks>The purpose of having this class instead of WebServiceWrapper<T> is to enable automated unit testing.</remarks>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public class WebServiceChannelFactory : IWebServiceChannelFactory
    {
        /// <summary>
        /// Instance of the custom logger.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetLogger(typeof(WebServiceChannelFactory));

        /// <summary>
        /// To hold the endpoint behaviors.
        /// </summary>
        private readonly IEndpointBehavior[] _customEndpointBehaviors;

        /// <summary>
        /// Parameterized constructor to instantiate channel. 
        /// </summary>
        /// <param name="customEndpointBehaviors">Endpoint behaviors to be added with endpoint.</param>
        public WebServiceChannelFactory(IEndpointBehavior[] customEndpointBehaviors)
        {
            _customEndpointBehaviors = customEndpointBehaviors ?? throw new ArgumentNullException(nameof(customEndpointBehaviors));
        }

        /// <summary>
        /// Creates a channel with specified endpoint and bindings.
        /// </summary>
        /// <typeparam name="T">Contract name.</typeparam>
        /// <param name="bindingProvider">Binding type to use.</param>
        /// <param name="url">Service url.</param>
        /// <returns>IWebServiceChannel<T></returns>
        public IWebServiceChannel<T> CreateServiceChannel<T>(IBindingProvider bindingProvider, string url)
        {
            // A null provider and an empty url both throw ArgumentException. A whitespace url
            // passes this check and fails later when the address is parsed.
            if (bindingProvider == null)
                throw new ArgumentException("Binding Provider is not specified");
            if (string.IsNullOrEmpty(url))
                throw new ArgumentException("Endpoint Url is not specified");

            try
            {
                // The attribute is looked up on T itself. A type without ServiceContract is
                // rejected before any factory is built.
                var serviceContract = typeof(T).GetCustomAttributes(typeof(ServiceContractAttribute), false).OfType<ServiceContractAttribute>().FirstOrDefault();
                if (serviceContract == null)
                    throw new ArgumentException("Unable to retrieve Service Contract Attribute");

                // EndpointAddress parses the url. A malformed url raises UriFormatException, which
                // is logged and rethrown below.
                var channelFactory = new ChannelFactory<T>(bindingProvider.GetBinding(), new EndpointAddress(url));

                //Add the endpoint behavior if any behavior is applicable for binding provider.
                var providerBehavior = bindingProvider.GetBindingEndpointBehavior();
                // The provider's behavior is added first, then the custom behaviors in array
                // order. EndpointBehaviors is keyed by type, so adding two behaviors of the same
                // type throws.
                if (providerBehavior != null)
                    channelFactory.Endpoint.EndpointBehaviors.Add(providerBehavior);

                foreach (var behavior in _customEndpointBehaviors) channelFactory.Endpoint.EndpointBehaviors.Add(behavior);
                // Every operation's serializer limit is raised so that large object graphs do not
                // fail deserialization at the default item count.
                foreach (OperationDescription operation in channelFactory.Endpoint.Contract.Operations)
                {
                    var dataContractBehavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                    if (dataContractBehavior != null)
                    {
                        dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                    }
                }

                // Validate the server certificate with the custom certificate validator.
                channelFactory.Credentials.ServiceCertificate.SslCertificateAuthentication = new X509ServiceCertificateAuthentication()
                {
                    CertificateValidationMode = X509CertificateValidationMode.Custom,
                    CustomCertificateValidator = new CustomX509CertificateValidator()
                };

                // The returned WebServiceChannel owns this factory and closes it when disposed.
                return new WebServiceChannel<T>(channelFactory);
            }
            catch (UriFormatException urlEx)
            {
                // Only url format errors are logged here. Other exceptions propagate unlogged.
                Logger.Error("Unable to create Channel factory as the endpoint url is not as expected format " + urlEx.Message);
                throw;
            }
        }
    }
}
