using Torritix.SupportAssist.Client.DomainModel;
namespace Torritix.SupportAssist.Client.WebServiceInfrastructure
{
    /// <summary>
    /// Handles the E-Api Key details based on server and environment type.
    /// </summary>
    public interface IEApiKeyProvider
    {
        /// <summary>
        /// Gets the E-Api Key based on the <paramref name="environmentType"/>.
        /// </summary>
        /// <param name="environmentType">PROD or SIT</param>
        /// <returns>The E-Api Key.</returns>
        string GetServerWebCaseEApiKey(EEnvironmentType environmentType);

        /// <summary>
        /// Get the Access provider key
        /// </summary>
        /// <returns></returns>
        string GetAccessProviderKey();

        /// <summary>
        /// Gets the E-Api Key based on the <paramref name="environmentType"/> for SATD Torritix Gateway Service.
        /// </summary>
        /// <param name="environmentType">UAT, PROD or SIT</param>
        /// <returns>The E-Api Key.</returns>
        string GetSatdGatewayApiKey(string environmentType);
    }
}
