/*
 * Declares how a PathSanitizerResult is computed, either from a file system entry or from a plain
 * path string, and both forms take search information.
 */
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public interface ISourcePathSanitizer
    {
        PathSanitizerResult CalculateEntrySourcePath(ISearchInformation searchInfo, IFileSystemEntry entry);
        PathSanitizerResult CalculateSourcePath(ISearchInformation searchInfo, string path);
    }
}
