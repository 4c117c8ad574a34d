/*
 * Declares one call that searches a sequence of file system entries using the given search
 * information.
 */
using DiscUtils;
using System.Collections.Generic;
using Zaldaro.Application.Ief.Api.Search;

namespace Zaldaro.Engine.Common.Search
{
	public interface IPathSearcher
	{
		void SearchPaths(IEnumerable<IFileSystemEntry> paths, ISearchInformation searchInfo);
	}
}
