// Stand-in for Zaldaro.ApplicationSettings.Api.Settings.EngineFieldCategories, from an assembly that cannot be had here.
// The field categories the engine itself assigns to fragments.
using System;
using Zaldaro.Artifacts.Api.Metadata;

namespace Zaldaro.ApplicationSettings.Api.Settings
{
    public static class EngineFieldCategories
    {
        /// <summary>The category of picture fragments (thumbnails).</summary>
        public static FieldCategoryId Image { get; } = new FieldCategoryId(new Guid("a1f0c3d2-0b6e-4c1e-9d57-6e5b0f1a2201"), "Image");
    }
}
