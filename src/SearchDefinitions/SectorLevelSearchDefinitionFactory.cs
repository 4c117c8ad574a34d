/*
 * Builds a search definition of the requested kind for one location, filled with whatever search
 * types the injected search type manager returns for SearchLevel.Sector, and with the location
 * attached.
 */
using Zaldaro.Application.Search;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public sealed class SectorLevelSearchDefinitionFactory : ISectorLevelSearchDefinitionFactory
    {
        private readonly ISearchTypeManager _searchTypeManager;

        public SectorLevelSearchDefinitionFactory(ISearchTypeManager searchTypeManager)
        {
            _searchTypeManager = searchTypeManager;
        }

        public ISearchDefinition Create(ILocationInfo locationInfo, SearchDefType definitionType)
        {
            var searchDefinition = new SearchDefinition(definitionType);
            // The types come from the injected manager, not from SearchTypePresets directly.
            searchDefinition.AddSearchTypes(_searchTypeManager.GetSearchTypes(locationInfo, SearchLevel.Sector));
            searchDefinition.LocationInfo = locationInfo;

            return searchDefinition;
        }
    }
}
