/*
 * Declares an internal factory that pairs a support check with a creation method, and both take
 * the same root source location and search information.
 */
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal interface IRootSourceTypeFactory
    {
        bool IsSourceTypeSupported(IRootSourceLocation rootSourceLocation, ISearchInformation searchInfo);

        /// <summary>
        /// Besides the location object, this takes separate location and sourceLocation strings and
        /// a CreateSourceForPath delegate it can call for entries.
        /// </summary>
        ISource CreateSource(IRootSourceLocation rootSourceLocation, ISearchInformation searchInfo,
            ISearchDefinition searchDef, IRootSourceLocationInfo locationInfo,
            string location, string sourceLocation, CreateSourceForPath createSourceForPath);
    }
}
