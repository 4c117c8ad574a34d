/*
 * Declares conversions between preset strings and SearchLevel values. It also gives preset display
 * names, the presets for a location, and the search types a preset yields.
 */
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface ISearchTypePresetManager
    {
        SearchLevel PresetToSearchLevel(string preset);
        /// <summary>
        /// Follows the Try pattern; C# requires preset to be assigned on every return, so check the
        /// bool first.
        /// </summary>
        bool TryGetPresetForSearchLevel(SearchLevel searchLevel, out string preset);
        string GetNameForPreset(string preset);
        IEnumerable<string> PresetsForLocation(ILocationInfo locInfo);
        IEnumerable<SearchType> GetSearchTypes(ILocationInfo loc, string preset);
        /// <summary>
        /// The same lookup as the previous overload, which also returns a supportsCustom flag.
        /// </summary>
        IEnumerable<SearchType> GetSearchTypes(ILocationInfo loc, string preset, out bool supportsCustom);
    }
}
