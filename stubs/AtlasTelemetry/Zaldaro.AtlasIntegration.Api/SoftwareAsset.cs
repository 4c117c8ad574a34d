// Stand-in for Zaldaro.AtlasIntegration.Api.SoftwareAsset, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    public class SoftwareAsset { }
}
