using Torritix.SupportAssist.Client.Logger;
using System;
using System.Net;
using System.ServiceModel;

namespace Torritix.SupportAssist.Client.WebServiceInfrastructure
{
    /// <summary>
    /// Implements IWebServiceChannel to invoke the service methods.
    /// </summary>
    /// <remarks>The purpose of having this class instead of WebServiceWrapper<T> is to enable automated unit testing.</remarks>
    /// <typeparam name="T"></typeparam>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public class WebServiceChannel<T> : IWebServiceChannel<T>, IDisposable
    {
        /// <summary>
        /// Instance of the custom logger.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetLogger(typeof(WebServiceChannel<T>));

        /// <summary>
        /// The channel factory to create channel proxy.
        /// </summary>
        private readonly ChannelFactory<T> _channelFactory;

        private bool disposedValue;

        /// <summary>
        /// Parameterized constructor to instantiate channel proxy.
        /// </summary>
        /// <param name="channelFactory">Channel factory object</param>
        public WebServiceChannel(ChannelFactory<T> channelFactory)
        {
            // The factory is required because every Invoke creates its channel from it.
            _channelFactory = channelFactory ?? throw new ArgumentNullException(nameof(channelFactory));
        }

        /// <summary>
        /// Creates a new channel of the specified type and invokes the method identified by the specified name.
        /// </summary>
        /// <typeparam name="TR">Response class.</typeparam>
        /// <param name="func">Func delegate instance.</param>
        /// <returns>TR</returns>
        public TR Invoke<TR>(Func<T, TR> func)
        {
            try
            {
                // The WCF proxy also implements IDisposable and ICommunicationObject. The using
                // block closes the channel after a normal or non-faulted call.
                using (var client = _channelFactory.CreateChannel() as IDisposable)
                {
                    // The filter runs before the stack unwinds. Exceptions that leave the channel
                    // usable skip this handler, and Dispose closes the channel normally.
                    try
                    {
                        return func((T)client);
                    }
                    catch when (((ICommunicationObject)client).State == CommunicationState.Faulted)
                    {
                        // Closing a faulted channel throws and hides this error: abort it instead.
                        ((ICommunicationObject)client).Abort();
                        // After Abort the channel is Closed, so the using block's Dispose does not
                        // throw again.
                        throw;
                    }
                }
            }
            catch (ProtocolException ex)
            {
                // Callers receive the transport's WebException instead of the WCF wrapper. Any
                // other ProtocolException is rethrown unchanged.
                if (ex.InnerException is WebException webEx)
                    throw webEx;
                throw;
            }
        }

        /// <summary>
        /// Creates a new channel of the specified type and invokes the method identified by the specified name.
        /// </summary>
        /// <param name="action">Action delegate instance.</param>
        public void Invoke(Action<T> action)
        {
            try
            {
                // Each call gets its own channel. Only the factory is shared across calls.
                using (var client = _channelFactory.CreateChannel() as IDisposable)
                {
                    try
                    {
                        action((T)client);
                    }
                    catch when (((ICommunicationObject)client).State == CommunicationState.Faulted)
                    {
                        // Closing a faulted channel throws and hides this error: abort it instead.
                        ((ICommunicationObject)client).Abort();
                        throw;
                    }
                }
            }
            catch (ProtocolException ex)
            {
                if (ex.InnerException is WebException webEx)
                    throw webEx;
                throw;
            }
        }

        /// <summary>
        /// Dispose the resources
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (!disposedValue)
            {
                if (disposing)
                {
                    try
                    {
                        if (_channelFactory != null)
                        {
                            // Only an Opened factory is closed. A factory that was never opened is
                            // left as is.
                            if (_channelFactory.State == CommunicationState.Opened)
                            {
                                _channelFactory.Close();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Close errors are logged and not rethrown, so Dispose never throws from
                        // closing.
                        Logger.Error("Exception during Dispose at WebServiceChannel : " + ex.Message);
                    }
                }
                // This is set even when Close failed, so a later Dispose does not retry.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Dispose the Resources
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
