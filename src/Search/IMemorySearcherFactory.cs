/*
 * Declares a factory that builds an ISearcher from a work farm, a file system searcher, a case
 * writer and a source reloader.
 */
using Zaldaro.Engine.Common.Multithreading;

namespace Zaldaro.Engine.Common.Search
{
	public interface IMemorySearcherFactory
	{
		ISearcher Create(IThreadWorkFarm threadWorkFarm, IFileSystemSearcher searcher, ICaseWriter caseWriter, ISourceReloader sourceReloader);
	}
}
