// Stand-in for Zaldaro.AtlasIntegration.Api.IAtlasIntegrationBuilder, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    public interface IAtlasIntegrationBuilder
    {
        IAtlasIntegration BuildAtlasIntegration(string serverUrl, string apiKey, SoftwareAsset softwareAsset, HardwareAsset hardwareAsset);
    }
}
