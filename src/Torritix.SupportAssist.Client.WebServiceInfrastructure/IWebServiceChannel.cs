using System;
using System.ServiceModel;

namespace Torritix.SupportAssist.Client.WebServiceInfrastructure
{
    /// <summary>
    /// Provides the default service interface for WCF web service proxy.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IWebServiceChannel<T>
    {
        /// <summary>
        /// Creates a new channel of the specified type and invokes the method identified by the specified name.
        /// </summary>
        /// <typeparam name="TR">Response class.</typeparam>
        /// <param name="func">Func delegate instance.</param>
        /// <returns>TR</returns>
        TR Invoke<TR>(Func<T, TR> func);

        /// <summary>
        /// Creates a new channel of the specified type and invokes the method identified by the specified name.
        /// </summary>
        /// <param name="action">Action delegate instance.</param>
        void Invoke(Action<T> action);
    }
}
