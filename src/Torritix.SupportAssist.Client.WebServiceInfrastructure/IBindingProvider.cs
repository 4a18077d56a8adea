using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace Torritix.SupportAssist.Client.WebServiceInfrastructure
{
    /// <summary>
    /// Provides interface for Binding mechanism 
    /// </summary>
    public interface IBindingProvider
    {
        /// <summary>
        /// Gets the binding object .based on derived classes
        /// </summary>
        /// <returns></returns>
        Binding GetBinding();

        /// <summary>
        /// Gets the Enpoint Behaviour for binding object .based on derived classes
        /// </summary>
        /// <returns></returns>
        IEndpointBehavior GetBindingEndpointBehavior();
    }
}
