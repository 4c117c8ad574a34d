/*
 * Declares how one search definition is created from a location plus an explicit SearchDefType.
 */
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface ISectorLevelSearchDefinitionFactory
    {
        ISearchDefinition Create(ILocationInfo locationInfo, SearchDefType definitionType);
    }
}
