/*
 * Declares a delegate type that maps search information, a file system entry and a source type to
 * a source.
 */
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public delegate ISource CreateSourceForPath(ISearchInformation searchInfo, IFileSystemEntry entry, SourceType sourceType);
}
