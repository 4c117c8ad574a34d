// Stand-in for Zaldaro.AtlasIntegration.Api.CaseMetadata, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    public class CaseMetadata
    {
        public string Type { get; set; }

        public string Description { get; set; }
    }
}
