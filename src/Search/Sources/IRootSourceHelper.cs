/*
 * Declares internal helpers that format a root source path, check a platform string against a
 * location's platform, and derive a source name from a path.
 */
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal interface IRootSourceHelper
    {
        string FormatRootSourcePath(string path, ISearchInformation searchInfo);
        bool CheckValidMobileOrComputerPlatform(string platformValue, Platform locationInfoPlatform);
        string GetSourceNameForPath(string path);
    }
}
