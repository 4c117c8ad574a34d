/*
 * Declares a disposable searcher with two events for failures and problems. RegisterFeatures takes
 * a search definition, a gatherer and preprocessing results. Search runs asynchronously over scan
 * information, a definition, file systems and a hunter search manager, and Stop is asynchronous
 * too.
 */
using System;
using System.Threading.Tasks;
using DiscUtils;
using Zaldaro.Analytics;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Features;
using Zaldaro.Model.Case.Jobs;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Search.Hunter;

namespace Zaldaro.Engine.Common.Search
{
	public interface ISearcher : IDisposable
	{
		event EventHandler<SearchFailedEventArgs> SearchFailed;

		event EventHandler<SearchProblemEventArgs> SearchProblemEncountered;

		void RegisterFeatures(ISearchDefinition searchDef, IEngineGatherer gatherer, System.Collections.Generic.IEnumerable<IPreProcessingResult> preProcessingResults);

		Task Search(IScanInformation<ISource> scanInfo, ISearchDefinition searchDef, System.Collections.Generic.IEnumerable<IFileSystem> fileSystems, IHunterSearchManager hunterSearchManager);

		Task Stop();
	}
}
