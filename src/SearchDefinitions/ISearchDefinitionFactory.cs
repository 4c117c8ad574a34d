/*
 * Declares how one search definition is created from a location and a source evidence id.
 */
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface ISearchDefinitionFactory
    {
        ISearchDefinition Create(ILocationInfo locationInfo, System.Guid sourceEvidenceId);
    }
}
