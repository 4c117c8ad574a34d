/*
 * Declares a search manager with a settable current source, a synchronous Search and a cancellable
 * AsyncSearch over the same arguments, and a Restart method.
 */
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Artifacts.Api.Engine;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Engine.Common.Search.Hunter
{
	public interface IHunterSearchManager
	{
		ISearchableSource ScanSearchableSource { get; set; }

		void Search(ISearchDefinition searchDefinition, ISearchableSource source);

		Task AsyncSearch(ISearchDefinition searchDefinition, ISearchableSource source, CancellationToken token);

		void Restart();
	}
}
