/*
 * Declares how an IRootSourceLocation is built from search information and root source location
 * info.
 */
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public interface IRootSourceLocationFactory
    {
        IRootSourceLocation CreateLocation(ISearchInformation searchInfo, IRootSourceLocationInfo locationInfo);
    }
}
