/*
 * Exercises WebServiceChannelFactory and WebServiceChannel end to end against SoapServiceStub.
 * CallStubAsync starts a stub, opens a channel that carries a WebServiceMessageBehavior and runs
 * the test's calls. It then stops the stub in finally, which also takes a trusted certificate back
 * out of the current user's Root store. Traced captures whatever the loggers write through Trace
 * while an action runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Torritix.SupportAssist.Client.Example;
using Torritix.SupportAssist.Client.ServiceStub;
using Xunit;

namespace Torritix.SupportAssist.Client.WebServiceInfrastructure.Tests
{
    public class WebServiceChannelTests
    {
        [Fact]
        public void CreateServiceChannel_RejectsBadArguments()
        {
            var factory = new WebServiceChannelFactory(new IEndpointBehavior[0]);
            var binding = new SecureBasicHttpBindingProvider();
            Assert.Throws<ArgumentException>(() => factory.CreateServiceChannel<IEchoService>(null, "https://localhost/"));
            Assert.Throws<ArgumentException>(() => factory.CreateServiceChannel<IEchoService>(binding, ""));
            Assert.Throws<ArgumentException>(() => factory.CreateServiceChannel<IDisposable>(binding, "https://localhost/"));
            // A malformed URL gets past the argument checks and fails later with
            // UriFormatException. The factory logs it first through LogManager, whose lines read
            // "ERROR <type name>: <message>".
            string trace = Traced(() => Assert.Throws<UriFormatException>(() => factory.CreateServiceChannel<IEchoService>(binding, "not a url")));
            Assert.Contains("ERROR WebServiceChannelFactory: Unable to create Channel factory", trace);
        }

        [Fact]
        public async Task Invoke_GivesTheServicesAnswer()
        {
            string withResult = null, withoutResult = null;
            await CallStubAsync(true, false, channel =>
            {
                withResult = channel.Invoke(service => service.Echo("with result"));
                // This is the void overload of Invoke, so the answer comes back only through the
                // captured variable.
                channel.Invoke(service => { withoutResult = service.Echo("without result"); });
            });
            Assert.Equal("with result", withResult);
            Assert.Equal("without result", withoutResult);
        }

        [Fact]
        public async Task Invoke_ThrowsTheErrorThatFaultedTheChannel()
        {
            // A session binding faults its channel when the call fails; the stub refuses its WebSocket upgrade.
            await CallStubAsync(true, false, channel =>
            {
                Assert.Contains("status code '500'", Assert.Throws<CommunicationException>(() => channel.Invoke(service => service.Echo("with result"))).Message);
                // Both the result and the void overload must surface the error that failed the
                // call, which carries the 500 status, and not some other exception.
                Assert.Contains("status code '500'", Assert.Throws<CommunicationException>(() => channel.Invoke(service => { service.Echo("without result"); })).Message);
            }, new WebSocketBindingProvider());
        }

        [Fact]
        public async Task Invoke_RefusesAnUntrustedServer()
        {
            // With trusted false, the stub's self-signed certificate stays out of the Root store,
            // so the HTTPS handshake fails. ToString includes inner exceptions, which is where the
            // callback's rejection text appears.
            var error = await Assert.ThrowsAsync<SecurityNegotiationException>(() => CallStubAsync(false, false, channel => channel.Invoke(service => service.Echo("untrusted"))));
            Assert.Contains("rejected by the provided RemoteCertificateValidationCallback", error.ToString());
        }

        [Fact]
        public async Task MessageBehavior_TracesRequestAndReplyOnlyWhenLoggingIsOn()
        {
            string on = null, off = null;
            await CallStubAsync(true, true, channel => on = Traced(() => channel.Invoke(service => service.Echo("on"))));
            await CallStubAsync(true, false, channel => off = Traced(() => channel.Invoke(service => service.Echo("off"))));
            // With logging on, one Echo call must trace exactly two WriteMessage lines; with
            // logging off it must trace none.
            Assert.Equal(2, Regex.Matches(on, ">> WriteMessage").Count);
            Assert.DoesNotContain(">> WriteMessage", off);
        }

        private static async Task CallStubAsync(bool trusted, bool logging, Action<WebServiceChannel<IEchoService>> call, IBindingProvider bindingProvider = null)
        {
            // Port 0 lets the stub take a free port, so tests don't collide; stub.Port reads the
            // port back for the URL.
            SoapServiceStub stub = await SoapServiceStub.StartAsync(0, trusted);
            try
            {
                var factory = new WebServiceChannelFactory(new IEndpointBehavior[] { new WebServiceMessageBehavior(logging) });
                // The cast throws InvalidCastException if the factory returns another channel
                // type. The using block disposes the channel before finally stops the stub.
                using (var channel = (WebServiceChannel<IEchoService>)factory.CreateServiceChannel<IEchoService>(bindingProvider ?? new SecureBasicHttpBindingProvider(), $"https://localhost:{stub.Port}/EchoService"))
                {
                    call(channel);
                }
            }
            finally
            {
                await stub.StopAsync();
            }
        }

        private static string Traced(Action action)
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            // Trace.Listeners is process-wide, so the listener is removed in finally even when the
            // action throws. The writer is read only after that.
            Trace.Listeners.Add(listener);
            try
            {
                action();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            return writer.ToString();
        }

        private class WebSocketBindingProvider : IBindingProvider
        {
            public Binding GetBinding()
            {
                // TransportUsage Always forces the WebSocket transport, which gives the session
                // binding that the fault test needs. No endpoint behavior is added.
                var binding = new NetHttpsBinding();
                binding.WebSocketSettings.TransportUsage = WebSocketTransportUsage.Always;
                return binding;
            }

            public IEndpointBehavior GetBindingEndpointBehavior()
            {
                return null;
            }
        }
    }
}
