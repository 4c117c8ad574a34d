/*
 * A memory searcher factory that ignores all its arguments and returns a new EmptySearcher on
 * every Create call.
 */
using Zaldaro.Engine.Common.Multithreading;

namespace Zaldaro.Engine.Common.Search
{
	internal sealed class EmptySearcherFactory : IMemorySearcherFactory
	{
		public ISearcher Create(IThreadWorkFarm workFarm, IFileSystemSearcher searcher, ICaseWriter caseWriter, ISourceReloader sourceReloader)
		{
			return new EmptySearcher();
		}
	}
}
