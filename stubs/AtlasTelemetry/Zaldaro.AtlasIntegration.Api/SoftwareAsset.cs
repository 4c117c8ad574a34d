// Stand-in for Zaldaro.AtlasIntegration.Api.SoftwareAsset, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    /// <summary>The program that talks to the server.</summary>
    public class SoftwareAsset
    {
        public SoftwareAsset(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Manufacturer { get; set; }
    }
}
