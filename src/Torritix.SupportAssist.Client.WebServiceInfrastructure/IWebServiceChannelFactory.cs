using System.ServiceModel.Description;

namespace Torritix.SupportAssist.Client.WebServiceInfrastructure
{
    /// <summary>
    /// Provides the default factory interface to create WCF service proxy.
    /// </summary>
    public interface IWebServiceChannelFactory
    {
        /// <summary>
        /// Creates a channel with specified endpoint and bindings.
        /// </summary>
        /// <typeparam name="T">Contract name.</typeparam>
        /// <param name="bindingProvider">Binding type to use.</param>
        /// <param name="url">Service url.</param>
        /// <returns>IWebServiceChannel<T></returns>
        IWebServiceChannel<T> CreateServiceChannel<T>(IBindingProvider bindingProvider, string url);
    }
}
