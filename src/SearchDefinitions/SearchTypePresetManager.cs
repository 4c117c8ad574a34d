using System.Collections.Generic;
using Zaldaro.Application.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Utilities;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <summary>
    /// Contains methods to work with search presets.
    /// </summary>
    /// <remarks>
    /// This version works off an injected utilities class.
    /// </remarks>
    public sealed class SearchTypePresetManager : ISearchTypePresetManager
    {
        private readonly IImageUtilities _imageUtilities;

        /// <summary>
        /// Constructs a new search type preset manager.
        /// </summary>
        public SearchTypePresetManager(IImageUtilities imageUtilities)
        {
            Contract.RequireNotNull(imageUtilities, "imageUtilities");
            _imageUtilities = imageUtilities;
        }

        /// <summary>
        /// Converts a preset to a search level.
        /// </summary>
        /// <param name="preset">The preset to convert.</param>
        /// <returns>A search level.  If the preset does not map to a material search level, this function
        /// returns <see cref="SearchLevel.Custom"/>.</returns>
        public SearchLevel PresetToSearchLevel(string preset)
        {
            // Presets that do not map to a level come back as Custom, according to the contract
            // above.
            return SearchTypePresets.PresetToSearchLevel(preset);
        }

        /// <summary>
        /// Gets the preset for the provided search level.
        /// </summary>
        public bool TryGetPresetForSearchLevel(SearchLevel searchLevel, out string preset)
        {
            // On false, the value of preset comes from SearchTypePresets.
            return SearchTypePresets.TryGetPresetForSearchLevel(searchLevel, out preset);
        }

        /// <summary>
        /// Gets the display name for the provided preset.
        /// </summary>
        public string GetNameForPreset(string preset)
        {
            return SearchTypePresets.GetNameForPreset(preset);
        }

        /// <summary>
        /// Gets the presets for a given location info.
        /// </summary>
        public IEnumerable<string> PresetsForLocation(ILocationInfo locInfo)
        {
            return SearchTypePresets.PresetsForLocation(locInfo);
        }

        /// <summary>
        /// Gets the <see cref="SearchType"/>s for a given location and preset.
        /// </summary>
        public IEnumerable<SearchType> GetSearchTypes(ILocationInfo loc, string preset)
        {
            // Presets need the image utilities to decide on mobile file system support, so the
            // injected instance is passed through.
            return SearchTypePresets.GetSearchTypes(loc, preset, _imageUtilities);
        }

        /// <summary>
        /// Gets the <see cref="SearchType"/>s for a given location and preset.
        /// </summary>
        public IEnumerable<SearchType> GetSearchTypes(ILocationInfo loc, string preset, out bool supportsCustom)
        {
            // supportsCustom is set entirely by SearchTypePresets. This class adds only the
            // injected utilities.
            return SearchTypePresets.GetSearchTypes(loc, preset, _imageUtilities, out supportsCustom);
        }
    }
}
