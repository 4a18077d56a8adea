// Stand-in for Torritix's SOAP web services, which can't be had here: a Kestrel server over HTTPS on localhost
// that answers each SOAP 1.1 request with "<Operation>Response/<Operation>Result" holding the request's first argument.
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Torritix.SupportAssist.Client.ServiceStub
{
    /// <summary>
    /// Stand-in SOAP web service listening over HTTPS on localhost with a self-signed certificate.
    /// </summary>
    public sealed class SoapServiceStub
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly WebApplication _app;
        private readonly X509Certificate2 _trustedCertificate;

        private SoapServiceStub(WebApplication app, X509Certificate2 trustedCertificate)
        {
            _app = app;
            _trustedCertificate = trustedCertificate;
        }

        /// <summary>
        /// The port the stub listens on.
        /// </summary>
        public int Port => new Uri(_app.Urls.First()).Port;

        /// <summary>
        /// Starts the stub on 127.0.0.1 at <paramref name="port"/> (0 takes a free one) and returns once it listens.
        /// </summary>
        /// <param name="port">Port to listen on.</param>
        /// <param name="trustCertificate">Whether its certificate goes into the current user's Root store while it runs.</param>
        /// <returns>The running stub.</returns>
        public static async Task<SoapServiceStub> StartAsync(int port, bool trustCertificate = true)
        {
            X509Certificate2 certificate = CreateLocalhostCertificate();
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, port, listen => listen.UseHttps(certificate)));
            WebApplication app = builder.Build();
            app.Run(AnswerAsync);
            await app.StartAsync();

            X509Certificate2 trustedCertificate = null;
            if (trustCertificate)
            {
                trustedCertificate = X509CertificateLoader.LoadCertificate(certificate.RawData);
                ChangeRootStore(store => store.Add(trustedCertificate));
            }
            return new SoapServiceStub(app, trustedCertificate);
        }

        /// <summary>
        /// Stops the stub and takes its certificate out of the Root store.
        /// </summary>
        public async Task StopAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
            if (_trustedCertificate != null)
                ChangeRootStore(store => store.Remove(_trustedCertificate));
        }

        /// <summary>
        /// Runs the stub until Ctrl+C; the first argument is the port (8443 by default).
        /// </summary>
        public static async Task Main(string[] args)
        {
            SoapServiceStub stub = await StartAsync(args.Length > 0 ? int.Parse(args[0]) : 8443);
            Console.WriteLine($"Stand-in SOAP service listening on https://localhost:{stub.Port}/ (Ctrl+C stops it)");
            await stub._app.WaitForShutdownAsync();
            await stub.StopAsync();
        }

        private static async Task AnswerAsync(HttpContext context)
        {
            XDocument request = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
            XElement operation = request.Root.Element(Soap + "Body").Elements().First();
            XNamespace ns = operation.Name.Namespace;
            var reply = new XElement(Soap + "Envelope", new XElement(Soap + "Body",
                new XElement(ns + (operation.Name.LocalName + "Response"),
                    new XElement(ns + (operation.Name.LocalName + "Result"), (string)operation.Elements().FirstOrDefault()))));
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.WriteAsync(reply.ToString(SaveOptions.DisableFormatting));
        }

        private static X509Certificate2 CreateLocalhostCertificate()
        {
            using (RSA key = RSA.Create(2048))
            {
                // A subject of its own: with two stubs running, a shared one lets the chain pick the other stub's root.
                var request = new CertificateRequest("CN=localhost, OU=" + Guid.NewGuid(), key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var alternativeNames = new SubjectAlternativeNameBuilder();
                alternativeNames.AddDnsName("localhost");
                request.CertificateExtensions.Add(alternativeNames.Build());
                using (X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddDays(1)))
                {
                    return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
                }
            }
        }

        private static void ChangeRootStore(Action<X509Store> change)
        {
            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                change(store);
            }
        }
    }
}
