/*
 * Declares the presets available for a location, with the same signature as
 * ISearchTypePresetManager.
 */
using System.Collections.Generic;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface ISupportedSearchPresetManager
    {
        IEnumerable<string> PresetsForLocation(ILocationInfo locInfo);
    }
}
