/*
 * An ISearcher that does no work. RegisterFeatures and Dispose are empty, and Search and Stop hand
 * back already-completed tasks, so callers that await them continue at once and find nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Model.Case.Jobs;

namespace Zaldaro.Engine.Common.Search
{
	internal class EmptySearcher : ISearcher
	{
		public event EventHandler<SearchFailedEventArgs> SearchFailed;
		public event EventHandler<SearchProblemEventArgs> SearchProblemEncountered;
		public event EventHandler<BacklogItemFoundEventArgs> BacklogItemFound;

		public void RegisterFeatures(ISearchDefinition searchDef, IEngineGatherer gatherer, IEnumerable<IPreProcessingResult> preProcessingResults)
		{
		}

		public Task Search(IScanInformation<ISource> scanInfo, ISearchDefinition searchDef, IEnumerable<IFileSystem> fileSystems, IHunterSearchManager hunterSearchManager)
		{
			// Task.FromResult(true) yields a completed Task<bool>, which is returned as a plain
			// Task.
			return Task.FromResult(true);
		}

		public Task Stop()
		{
			return Task.FromResult(true);
		}

		public void Dispose()
		{
		}

		private void OnScanFailed(Exception ex)
		{
			// Each raiser uses ?. so that raising with no subscribers does nothing instead of
			// throwing.
			SearchFailed?.Invoke(this, new SearchFailedEventArgs(ex));
		}

		private void OnSearchProblemEncountered(SearchProblemEventArgs args)
		{
			SearchProblemEncountered?.Invoke(this, args);
		}

		private void OnBacklogItemFound()
		{
			// BacklogItemFound is raised with null event args, so handlers must not read from the
			// args.
			BacklogItemFound?.Invoke(this, null);
		}

	}
}
