/*
 * Extends ISearchDefinitionFactory with a method that returns an acquire-imaging search definition
 * for a location and case info.
 */
using Zaldaro.Application.Ief.Case;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    public interface IFileFolderSearchDefinitionFactory : ISearchDefinitionFactory
    {
        IAcquireImagingSearchDefinition GetAcquireSearchDefinition(ILocationInfo locationInfo, ICaseInfo caseInfo);
    }
}
