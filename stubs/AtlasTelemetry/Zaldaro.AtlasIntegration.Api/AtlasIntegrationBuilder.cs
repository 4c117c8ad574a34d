// Stand-in for an Atlas integration builder: hands out the in-process server of a url; no network.
using System;
using System.Collections.Concurrent;

namespace Zaldaro.AtlasIntegration.Api
{
    /// <summary>
    /// Builds the in-memory server for any url and key. Builds with the same url share one server,
    /// so a connection rebuilt from settings still sees the cases made before.
    /// </summary>
    public class AtlasIntegrationBuilder : IAtlasIntegrationBuilder
    {
        private static readonly ConcurrentDictionary<string, InMemoryAtlasIntegration> Servers =
            new ConcurrentDictionary<string, InMemoryAtlasIntegration>(StringComparer.OrdinalIgnoreCase);

        public IAtlasIntegration BuildAtlasIntegration(string serverUrl, string apiKey, SoftwareAsset softwareAsset, HardwareAsset hardwareAsset)
        {
            return ServerFor(serverUrl);
        }

        /// <summary>The in-memory server of a url, made on first use.</summary>
        public static InMemoryAtlasIntegration ServerFor(string serverUrl)
        {
            var key = (serverUrl ?? string.Empty).TrimEnd('/');
            return Servers.GetOrAdd(key, k => new InMemoryAtlasIntegration(k));
        }
    }
}
