using System;
using System.IO;
using System.Text.Json;

namespace Torritix.SupportAssist.Client.Utilities.KeyCodeConverters
{
    /// <summary>
    /// Holds the Torritix server access keys, read once from KeyCodeConverters/TorritixServerAccessProvider.json beside the application.
    /// </summary>
    public sealed class TorritixServerAccessProvider
    {
        /// <summary>
        /// The keys' settings file.
        /// </summary>
        private static readonly JsonElement Settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "KeyCodeConverters", "TorritixServerAccessProvider.json"))).RootElement;

        /// <summary>
        /// The shared instance.
        /// </summary>
        public static TorritixServerAccessProvider Instance { get; } = new TorritixServerAccessProvider();

        /// <summary>
        /// The access provider key.
        /// </summary>
        public static string AccessProviderKey { get; } = Settings.GetProperty(nameof(AccessProviderKey)).GetString();

        /// <summary>
        /// The production server Web Case E-Api keys.
        /// </summary>
        public string[] PRODServerWebCaseEApiKey { get; } = Settings.GetProperty(nameof(PRODServerWebCaseEApiKey)).Deserialize<string[]>();

        /// <summary>
        /// The SIT and UAT server Web Case E-Api keys.
        /// </summary>
        public string[] SITUATServerWebCaseEApiKey { get; } = Settings.GetProperty(nameof(SITUATServerWebCaseEApiKey)).Deserialize<string[]>();

        /// <summary>
        /// The production SATD Torritix gateway E-Api keys.
        /// </summary>
        public string[] PRODSatdTorritixGatewayEApiKey { get; } = Settings.GetProperty(nameof(PRODSatdTorritixGatewayEApiKey)).Deserialize<string[]>();

        /// <summary>
        /// The UAT SATD Torritix gateway E-Api key.
        /// </summary>
        public string UATSatdTorritixGatewayEApiKey { get; } = Settings.GetProperty(nameof(UATSatdTorritixGatewayEApiKey)).GetString();

        /// <summary>
        /// The SIT SATD Torritix gateway E-Api key.
        /// </summary>
        public string SITSatdTorritixGatewayEApiKey { get; } = Settings.GetProperty(nameof(SITSatdTorritixGatewayEApiKey)).GetString();

        /// <summary>
        /// Private, so Instance is the only object. Creating Instance runs the instance
        /// initializers, which read Settings, so Settings must stay declared above Instance. If the
        /// file is missing or its JSON is bad, type initialization fails. Any missing key throws
        /// KeyNotFoundException. Renaming a property changes the JSON key it reads. The file is
        /// read once per process.
        /// </summary>
        private TorritixServerAccessProvider()
        {
        }
    }
}
