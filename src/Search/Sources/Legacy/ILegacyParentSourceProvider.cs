/*
 * Declares a lookup of the parent source for a deleted file system entry, given both a parent path
 * and a parent full path.
 */
using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Application.Ief.Api.Search;

namespace Zaldaro.Engine.Common.Search.Sources.Legacy
{
    public interface ILegacyParentSourceProvider
    {
         ISource GetParentSource(ISearchInformation searchInfo, IDeletedFileSystemEntry deletedEntry, string parentPath, string parentFullPath);
    }
}
