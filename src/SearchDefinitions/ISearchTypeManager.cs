/*
 * Declares search-type lookups for a location and search level, and which levels allow custom
 * selection for a location.
 */
using System.Collections.Generic;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface ISearchTypeManager
    {
        IEnumerable<SearchType> GetSearchTypes(ILocationInfo locationInfo, SearchLevel searchLevel);
        /// <summary>
        /// Returns SearchLevel values, not SearchType.
        /// </summary>
        IEnumerable<SearchLevel> CustomSearchTypesForLocation(ILocationInfo locationInfo);

        /// <summary>
        /// Adds a third input, the requested search types, to the location and level.
        /// </summary>
        IEnumerable<SearchType> GetSearchTypesForDefinition(ILocationInfo locationInfo, SearchLevel searchLevel, IEnumerable<SearchType> requestedLocations);
    }
}
