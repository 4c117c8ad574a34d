/*
 * Declares how a root source is built from search information, a search definition, location info
 * and an IRootSourceLocation. The caller supplies a CreateSourceForPath delegate that turns file
 * system entries into sources.
 */
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public interface IRootSourceFactory
    {
        ISource CreateRootSource(ISearchInformation searchInfo, ISearchDefinition searchDef,
            IRootSourceLocationInfo locationInfo, IRootSourceLocation rootSourceLocation,
            CreateSourceForPath createSourceForPath);
    }
}
