/*
 * Checks that EApiKeyProvider hands out the keys that TorritixServerAccessProvider loads. The
 * first use of Keys reads KeyCodeConverters/TorritixServerAccessProvider.json, so the test run
 * needs that file in its output folder.
 */
using System;
using Torritix.SupportAssist.Client.DomainModel;
using Torritix.SupportAssist.Client.Utilities.KeyCodeConverters;
using Xunit;

namespace Torritix.SupportAssist.Client.WebServiceInfrastructure.Tests
{
    public class EApiKeyProviderTests
    {
        private readonly EApiKeyProvider _provider = new EApiKeyProvider();

        private static TorritixServerAccessProvider Keys => TorritixServerAccessProvider.Instance;

        [Fact]
        public void ServerWebCaseEApiKey_IsOneOfTheEnvironmentsKeys()
        {
            // Contains accepts any element of the environment's array, so a provider that picks
            // among several keys still passes. SIT is checked against the array it shares with
            // UAT.
            Assert.Contains(_provider.GetServerWebCaseEApiKey(EEnvironmentType.PROD), Keys.PRODServerWebCaseEApiKey);
            Assert.Contains(_provider.GetServerWebCaseEApiKey(EEnvironmentType.SIT), Keys.SITUATServerWebCaseEApiKey);
        }

        [Fact]
        public void SatdGatewayApiKey_FollowsTheEnvironmentName()
        {
            Assert.Equal(Keys.UATSatdTorritixGatewayEApiKey, _provider.GetSatdGatewayApiKey("UAT"));
            Assert.Contains(_provider.GetSatdGatewayApiKey("PROD"), Keys.PRODSatdTorritixGatewayEApiKey);
            Assert.Equal(Keys.SITSatdTorritixGatewayEApiKey, _provider.GetSatdGatewayApiKey("SIT"));
            // The gateway key is chosen by an environment name given as a string. A name other
            // than SIT, UAT or PROD must throw ArgumentException.
            Assert.Throws<ArgumentException>(() => _provider.GetSatdGatewayApiKey("DEV"));
        }

        [Fact]
        public void AccessProviderKey_IsTheLoadedKey()
        {
            Assert.Equal(TorritixServerAccessProvider.AccessProviderKey, _provider.GetAccessProviderKey());
        }
    }
}
