using Torritix.SupportAssist.Client.DomainModel;
using Torritix.SupportAssist.Client.Utilities;
using Torritix.SupportAssist.Client.Utilities.KeyCodeConverters;
using System.Security.Cryptography;
namespace Torritix.SupportAssist.Client.WebServiceInfrastructure
{
    /// <inheritdoc/>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public class EApiKeyProvider : IEApiKeyProvider
    {
        /// <inheritdoc/>
        public string GetServerWebCaseEApiKey(EEnvironmentType environmentType)
        {
            // Any environment other than PROD uses the test server key pool, including values that
            // have no branch of their own.
            if (environmentType == EEnvironmentType.PROD)
            {
                // Generating a secure random index to get the value from the production server Web Case.
                int prodServerWebCaseRandomIndex = RandomNumberGenerator.GetInt32(0, TorritixServerAccessProvider.Instance.PRODServerWebCaseEApiKey.Length);
                // GetInt32 has an exclusive upper bound, so the index is always within the array.
                // An empty key array makes GetInt32 throw before this line is reached.
                return TorritixServerAccessProvider.Instance.PRODServerWebCaseEApiKey[prodServerWebCaseRandomIndex];
            }
            else
            {
                // Generating a secure random index to get the value from the test server Web Case.
                int testServerWebCaseRandomIndex = RandomNumberGenerator.GetInt32(0, TorritixServerAccessProvider.Instance.SITUATServerWebCaseEApiKey.Length);
                return TorritixServerAccessProvider.Instance.SITUATServerWebCaseEApiKey[testServerWebCaseRandomIndex];
            }
        }
        /// <inheritdoc/>
        public string GetSatdGatewayApiKey(string environmentType)
        {
            EEnvironmentType satdTorritixGatewayEnv = EnumUtility<EEnvironmentType>.Parse(environmentType);
            switch (satdTorritixGatewayEnv)
            {
                // UAT and SIT each have a single key. Only PROD picks at random from several keys.
                case EEnvironmentType.UAT:
                    return TorritixServerAccessProvider.Instance.UATSatdTorritixGatewayEApiKey;
                case EEnvironmentType.PROD:
                    // Generating a secure random index to get the value from the production SATD gateway.
                    int prodSatdGatewayRandomIndex = RandomNumberGenerator.GetInt32(0, TorritixServerAccessProvider.Instance.PRODSatdTorritixGatewayEApiKey.Length);
                    return TorritixServerAccessProvider.Instance.PRODSatdTorritixGatewayEApiKey[prodSatdGatewayRandomIndex];
                case EEnvironmentType.SIT:
                // Any parsed value other than UAT or PROD falls through to the SIT key.
                default:
                    return TorritixServerAccessProvider.Instance.SITSatdTorritixGatewayEApiKey;
            }
        }
        /// <inheritdoc/>
        public string GetAccessProviderKey()
        {
            return TorritixServerAccessProvider.AccessProviderKey;
        }
    }
}
