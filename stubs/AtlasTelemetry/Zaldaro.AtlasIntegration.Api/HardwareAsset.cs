// Stand-in for Zaldaro.AtlasIntegration.Api.HardwareAsset, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    /// <summary>The machine that talks to the server.</summary>
    public class HardwareAsset
    {
        public HardwareAsset(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string IdentifyingNumber { get; set; }

        public string IdentifyingNumberType { get; set; }
    }
}
