using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Torritix.SupportAssist.Client.SecurityHelper.CertificateUtilityExtn
{
    /// <summary>
    /// Validates the server certificate by building its chain to a trusted root.
    /// </summary>
    public class CustomX509CertificateValidator : X509CertificateValidator
    {
        /// <summary>
        /// Validates the <paramref name="certificate"/>.
        /// </summary>
        /// <param name="certificate">Server certificate.</param>
        /// <exception cref="SecurityTokenValidationException">The chain does not build to a trusted root.</exception>
        public override void Validate(X509Certificate2 certificate)
        {
            using (var chain = new X509Chain())
            {
                // The default chain policy checks revocation online, so an unreachable revocation
                // server can fail the build. A null certificate throws ArgumentNullException.
                if (!chain.Build(certificate))
                {
                    // Each failure becomes "Status text", joined with commas, so every reason
                    // appears in the message.
                    string status = string.Join(", ", chain.ChainStatus.Select(s => s.Status + " " + s.StatusInformation.Trim()));
                    throw new SecurityTokenValidationException("The server certificate " + certificate.Subject + " is not trusted: " + status);
                }
            }
        }
    }
}
