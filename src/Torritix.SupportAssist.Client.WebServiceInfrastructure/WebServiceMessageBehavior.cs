using Torritix.SupportAssist.Client.Logger;
using Torritix.SupportAssist.Client.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Torritix.SupportAssist.Client.WebServiceInfrastructure
{
    /// <summary>
    /// To intercept incoming and outgoing messages from client 
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public class WebServiceMessageBehavior : IEndpointBehavior
    {
        /// <summary>
        /// To enabling debug tracing for service request and responses.
        /// </summary>
        private readonly bool _enableWebRequestLogging;

        /// <summary>
        /// Parameterized constructor
        /// </summary>
        public WebServiceMessageBehavior(bool enableWebRequestLogging)
        {
            _enableWebRequestLogging = enableWebRequestLogging;
        }

        /// <summary>
        /// Endpoint behavior validation.
        /// </summary>
        /// <param name="endpoint">Service endpoint.</param>
        public void Validate(ServiceEndpoint endpoint) { }

        /// <summary>
        /// Add endpoint behavior parameters.
        /// </summary>
        /// <param name="endpoint">Service endpoint.</param>
        /// <param name="bindingParameters">Channel's binding parameters.</param>
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

        /// <summary>
        /// Applying dispatch behavior for endpoint.
        /// </summary>
        /// <param name="endpoint">Service endpoint.</param>
        /// <param name="endpointDispatcher">Dispatcher instance.</param>
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }

        /// <summary>
        /// Applying client behavior for endpoint.
        /// </summary>
        /// <param name="endpoint">Service endpoint.</param>
        /// <param name="clientRuntime">Client runtime instance.</param>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Without logging enabled, no inspector is added and messages pass through untouched.
            if (_enableWebRequestLogging)
                clientRuntime.ClientMessageInspectors.Add(new WebServiceMessageClientInspector());
        }

        /// <summary>
        /// Client-side message inspector to check before sending the message.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private sealed class WebServiceMessageClientInspector : IClientMessageInspector
        {
            private readonly ILogger logger = LogManager.GetLogger(typeof(WebServiceMessageClientInspector));
            /// <summary>
            /// Called when the request must be written.
            /// </summary>
            /// <param name="request">Request to write.</param>
            /// <param name="channel">Clinet channel to use.</param>
            /// <returns></returns>
            public object BeforeSendRequest(ref Message request, IClientChannel channel)
            {
                // The correlation state is unused, so AfterReceiveReply ignores it.
                WriteMessage(ref request);
                return null;
            }

            /// <summary>
            /// Called after receiving a reply.
            /// </summary>
            /// <param name="reply">Reply message.</param>
            /// <param name="correlationState">State data.</param>
            public void AfterReceiveReply(ref Message reply, object correlationState)
            {
                // Replies go through the same copy as requests, so both directions leave a
                // readable message behind.
                WriteMessage(ref reply);
            }

            /// <summary>
            /// Create new copy of writer.
            /// </summary>
            /// <param name="msg">Message to write.</param>
            private void WriteMessage(ref Message msg)
            {
                try
                {
                    // Only this marker is logged. The message body itself is copied but not
                    // written.
                    this.logger.Debug(">> WriteMessage");
                    CopyMessage(ref msg);
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed so that inspecting a message never stops the
                    // request or reply.
                    this.logger.Error($"Error Writing the message with exception : {ex}");
                }
            }

            /// <summary>
            /// Create copy of message.
            /// </summary>
            /// <param name="msg">Message to copy.</param>
            /// <returns>Copy of Message instance</returns>
            private static Message CopyMessage(ref Message msg)
            {
                if (msg == null)
                    return null;

                // A Message can be read only once, and CreateBufferedCopy consumes it. msg is
                // therefore replaced through ref with a new message from the buffer, or WCF would
                // go on with a consumed message. The buffer size cap is int.MaxValue.
                MessageBuffer buffer = msg.CreateBufferedCopy(int.MaxValue);
                msg = buffer.CreateMessage();
                // WriteMessage ignores this return value. Only the update through ref matters.
                return msg;
            }
        }
    }
}
