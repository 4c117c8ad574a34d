/*
 * Declares the main search call, DoSearching, which receives all its inputs as arguments. These
 * are a case writer, search definitions, artifacts and analyzers, scan information and options,
 * hashing options, backlog items per platform, file systems, a context factory, a hunter search
 * manager, a backlogger, a source reloader, a platform translator, enabled hash set ids and an
 * ExifTool service.
 */
using System.Collections.Generic;
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Hashing.Files;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Engine.Artifacts.Options;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Analyzers;
using Zaldaro.Artifacts.Api.Options;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Search.Backlogging;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.ScanState;
using Zaldaro.Engine.Features.ExifTool;

namespace Zaldaro.Engine.Common.Search
{
	public interface ISearchManager
	{
		/// <summary>
		/// Both artifacts and backlog items are keyed by Platform; fileSystems is a mutable List,
		/// while the definitions arrive as a plain sequence.
		/// </summary>
		void DoSearching(
			ICaseWriter caseWriter,
			IEnumerable<ISearchDefinition> searchDefinitions,
			IReadOnlyDictionary<Platform, IList<IArtifact>> artifacts,
			IReadOnlyList<IAnalyzer> allAnalyzers,
			IScanInformation<ISource> scanInfo,
			ISearchOptions searchOptions,
			FileHashListOptions fileHashListOptions,
			IReadOnlyDictionary<Platform, BacklogItem> backlogItemsToSearch,
			List<IFileSystem> fileSystems,
			IContextFactory contextFactory,
			IHunterSearchManager hunterSearchManager,
			ISearchBacklogger searchBacklogger,
			ISourceReloader sourceReloader,
			IPlatformTranslator platformTranslator,
			IEnumerable<System.Guid> enabledHashSetIds,
			IExifToolService globalExifToolService
			);
	}
}
