/*
 * Extends ISearcher with the file system it works on and a CarveFile call that takes one path plus
 * search information and a definition.
 */
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Engine.Common.SearchDefinitions;

namespace Zaldaro.Engine.Common.Search
{
	public interface IFileSystemSearcher : ISearcher
	{
		IFileSystem FileSystem { get; }

		void CarveFile(string path, ISearchInformation searchInfo, ISearchDefinition searchDefinition);
	}
}
