// Stand-in for Zaldaro.AtlasIntegration.Api.ItemMetadata, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    public class ItemMetadata
    {
        // The member names keep the spelling the callers use.
        public string IdentifiyingNumber { get; set; }

        public string IdentifiyingNumberType { get; set; }

        /// <summary>Size in GB, as text.</summary>
        public string Size { get; set; }

        public string[] DeviceType { get; set; }
    }
}
