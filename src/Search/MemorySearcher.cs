/*
 * Runs a search over a memory image in two stages, carving on the work farm and an artifact search
 * through the hunter manager. When memory artifacts are selected, RegisterFeatures has to run
 * first. It counts the artifacts in the memory group, builds the volatility feature, hooks the
 * feature's start and done events to thread status and progress, and stores its instance count.
 * Search then creates or reloads the root source, carves the image if memory carving is on, and
 * runs the hunter search if memory artifacts are on. Afterwards it flushes artifacts and completes
 * the definition, and any exception is reported through SearchFailed.
 */
using Zaldaro.Analytics;
using Zaldaro.ApplicationSettings;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Features.Api.Memory;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Features.Volatility;
using Zaldaro.Io.Filesystems.Api;
using Zaldaro.Localization;
using Zaldaro.Volatility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DiscUtils.DotNetWrapper;
using DiscUtils;
using IFileSystem = DiscUtils.IFileSystem;

namespace Zaldaro.Engine.Common.Search
{
    internal sealed class MemorySearcher : ISearcher, IDisposable
    {
        /// <summary>
        /// Artifacts whose application group id equals this value are the ones counted as memory
        /// resolutions, both in RegisterFeatures and in SearchMemoryArtifacts.
        /// </summary>
        private static readonly Guid MemoryArtifactGroup = new Guid("fff8129f-1ff6-487f-a29c-d7581bd07e0e");

        public event EventHandler<SearchFailedEventArgs> SearchFailed;
        public event EventHandler<SearchProblemEventArgs> SearchProblemEncountered;

        private readonly ICaseWriter _caseWriter;
        private readonly ISearchDefinitionStatusController _searchStatus;
        private readonly IVolatilityFeatureFactory _volatilityFactory;
        private readonly IFileSystemSearcher _fileSearcher;
        private readonly IThreadWorkFarm _workFarm;
        private readonly IEngineTelemetryManager _telemetry;
        private readonly ISourceReloader _sourceReloader;
        private readonly IApplicationSettings _applicationSettings;

        /// <summary>
        /// Cancelled only by Stop. Its token is passed to the hunter search.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Number of volatility feature instances, used to size the status rows for memory
        /// artifacts. It stays 0 until RegisterFeatures builds a feature.
        /// </summary>
        private int _instanceCount;

        public MemorySearcher(IFileSystemSearcher fileSearcher, ICaseWriter caseWriter, IVolatilityFeatureFactory volatilityFactory, IThreadWorkFarm workFarm, ISearchDefinitionStatusController statusController, IEngineTelemetryManager telemetry, ISourceReloader sourceReloader, IApplicationSettings applicationSettings)
        {
            Contract.RequireNotNull(caseWriter, nameof(caseWriter));
            Contract.RequireNotNull(volatilityFactory, nameof(volatilityFactory));
            Contract.RequireNotNull(fileSearcher, nameof(fileSearcher));
            Contract.RequireNotNull(workFarm, nameof(workFarm));
            Contract.RequireNotNull(statusController, nameof(statusController));
            Contract.RequireNotNull(sourceReloader, nameof(sourceReloader));

            _fileSearcher = fileSearcher;
            _caseWriter = caseWriter;
            _volatilityFactory = volatilityFactory;
            _workFarm = workFarm;
            _searchStatus = statusController;
            _telemetry = telemetry;
            _sourceReloader = sourceReloader;
            _applicationSettings = applicationSettings;
        }

        public void RegisterFeatures(ISearchDefinition searchDef, IEngineGatherer gatherer, System.Collections.Generic.IEnumerable<Zaldaro.Model.Case.Jobs.IPreProcessingResult> preProcessingResults)
        {
            // With no memory-group artifacts, no feature is built or registered, and
            // _instanceCount keeps its previous value.
            var numberOfResolutions = searchDef.Artifacts.Count(a => Equals(a.Application.Group.Id, MemoryArtifactGroup));
            
            if (numberOfResolutions == 0)
            {
                return;
            }

            // The plugin timeout comes from application settings when a settings object exists.
            // Without one, it falls back to Int32.MaxValue.
            IVolatilityFeature volatilityFeature = _volatilityFactory.MakeFeature(searchDef.SelectedMemoryProfile, numberOfResolutions, _applicationSettings?.Get<int>(SettingsKey.VolatilityPluginTimeoutSeconds) ?? Int32.MaxValue);

            volatilityFeature.OnStarted += (sender, args) =>
            {
                // Each start event updates the status row of the instance that began work.
                _searchStatus.UpdateThreadWorkItem(args.InstanceCount, args.FriendlyDescription, EngineStrings.Volatility_MemoryScanning_InstanceName);
            };

            volatilityFeature.OnDone += (sender, args) =>
            {
                _searchStatus.UpdateThreadWorkItem(args.InstanceCount, EngineStrings.Volatility_MemoryScanning_CommmandFinished, EngineStrings.Volatility_MemoryScanning_InstanceName);
                // Each finished command advances the memory-artifact file count by one. The total
                // is the same artifact count that was passed to MakeFeature.
                _searchStatus.ProgressNumFilesSearched(SearchType.MemoryArtifacts, 1);
            };
            _instanceCount = volatilityFeature.MaxInstances;
            gatherer.RegisterEngineFeature<IMemoryFeature>(volatilityFeature, true);
        }

        public async Task Search(IScanInformation<ISource> scanInfo, ISearchDefinition searchDef, IEnumerable<IFileSystem> fileSystems, IHunterSearchManager hunterSearchManager)
        {
            // Builds the scan-wide search info from the definition's location, and wraps native
            // file system access in a thread-safe provider.
            SearchInformation searchInfo = new SearchInformation(searchDef.LocationInfo.SourceType, fileSystems, scanInfo)
            {
                Platform = searchDef.Platform,
                EvidenceNumber = searchDef.LocationInfo.EvidenceNumber,
                Path = searchDef.LocationInfo.ImagePath,
                FileSystemProvider = new ThreadSafeFileSystemProvider(new NativeFileSystem())
            };
            string profileName = searchDef.SelectedMemoryProfile.Name;
            _telemetry?.NotifyVolatilityImageProfileUsed(profileName);
            _telemetry?.NotifyVolatilitySearch();

            // When reloading, the source comes from the source reloader. Otherwise a new root
            // source is written and tagged with the memory profile name.
            if (searchDef.ReloadSources)
            {
                searchInfo.OriginalSource = _sourceReloader.ReloadMemorySource( searchInfo, searchDef);
            }
            else
            {
                searchInfo.OriginalSource = _caseWriter.SourceWriter.CreateRootSource(searchInfo, searchDef, searchDef.LocationInfo);
                _caseWriter.SourceWriter.AddAttributeToSource(
                    searchInfo.OriginalSource, SourceAttributeType.MemoryProfile, profileName);
            }
            // The artifact writer receives the search info only after OriginalSource has been set.
            _caseWriter.ArtifactWriter.UpdateSearchInformation(searchInfo);

            // Each stage is awaited in turn, so carving finishes before the artifact search
            // begins. A failure in either stage skips flushing and completion and raises
            // SearchFailed.
            try
            {
                _searchStatus.StartSearchDefinition(searchDef);
                await CarveMemory(searchDef, searchInfo);
                await SearchMemoryArtifacts(searchDef, searchInfo, hunterSearchManager);
                _caseWriter.ArtifactWriter.Flush();
                _searchStatus.CompleteSearchDefinition(searchDef);
            }
            catch (Exception ex)
            {
                OnScanFailed(ex);
            }
        }

        /// <summary>
        /// Stops the file searcher and then cancels the token. The returned task is already
        /// complete, so callers don't wait for the search to end.
        /// </summary>
        public Task Stop()
        {
            _fileSearcher.Stop();
            _cancellationTokenSource.Cancel();
            return Task.FromResult(true);
        }

        public void Dispose()
        {
            _fileSearcher.Dispose();
        }

        private Task CarveMemory(ISearchDefinition searchDef, ISearchInformation searchInfo)
        {
            // Runs on the thread pool. When memory carving is off, the task completes at once.
            return Task.Run(() =>
            {
                if (!searchDef.CarvingMemory)
                {
                    return;
                }
                // The type is set on the shared search info before carving, so the file searcher
                // sees memory rules searching as the current type.
                searchInfo.Type = SearchType.MemoryRulesSearching;
                _searchStatus.StartSearchTypeByteCount(SearchType.MemoryRulesSearching, _workFarm.NumberOfWorkers);
                _fileSearcher.CarveFile(searchInfo.Path, searchInfo, searchDef);
                // Waits for all carving work items before marking the search type complete.
                _workFarm.WaitForWorkerThreads();
                _searchStatus.CompleteSearchType(SearchType.MemoryRulesSearching);
            });
        }

        private async Task SearchMemoryArtifacts(ISearchDefinition searchDef, ISearchInformation searchInfo, IHunterSearchManager hunterSearchManager)
        {
            if (!searchDef.Memory)
            {
                return;
            }

            searchInfo.Type = SearchType.MemoryArtifacts;
            var memoryDataSource = new SearchableSource(searchDef.LocationInfo.ImagePath, SearchType.MemoryArtifacts, Platforms.Computer);
            // Same count as in RegisterFeatures. It becomes the total file count that each done
            // event moves toward.
            var numberOfResolutions = searchDef.Artifacts.Count(a => Equals(a.Application.Group.Id, MemoryArtifactGroup));

            _searchStatus.StartSearchTypeFileCount(SearchType.MemoryArtifacts, _instanceCount);
            _searchStatus.UpdateSearcherThreadStatus(EngineStrings.Volatility_MemoryScanning_ThreadDescription);
            _searchStatus.SetTotalNumFiles(SearchType.MemoryArtifacts, numberOfResolutions);

            // Marks every instance row as waiting before any command starts; with 3 instances,
            // rows 0, 1 and 2 are set.
            for (int i = 0; i < _instanceCount; i++)
            {
                _searchStatus.UpdateThreadWorkItem(i,
                    EngineStrings.Volatility_MemoryScanning_CommmandWaiting, EngineStrings.Volatility_MemoryScanning_InstanceName);
            }
            // Searches the image path as a computer-platform source, and Stop can cancel it
            // through the token.
            await hunterSearchManager.AsyncSearch(searchDef, memoryDataSource, _cancellationTokenSource.Token);

            _searchStatus.CompleteSearchType(SearchType.MemoryArtifacts);
        }

        private void OnScanFailed(Exception ex)
        {
            SearchFailed?.Invoke(this, new SearchFailedEventArgs(ex));
        }

        private void OnSearchProblemEncountered(SearchProblemEventArgs args)
        {
            SearchProblemEncountered?.Invoke(this, args);
        }

        private void OnBacklogItemFound()
        {
            BacklogItemFound?.Invoke(this, null);
        }

        #region ISearcher Members

        public event EventHandler<BacklogItemFoundEventArgs> BacklogItemFound;

        #endregion
    }

    /// <summary>
    /// Builds memory searchers that share this factory's volatility factory, telemetry and
    /// settings, and each one uses the singleton status controller.
    /// </summary>
    public class MemorySearcherFactory : IMemorySearcherFactory
    {
        private readonly Zaldaro.Logging.ILogger _logger;
        private readonly IVolatilityFeatureFactory _volatilityFactory;
        private readonly IEngineTelemetryManager _telemetry;
        private readonly IApplicationSettings _applicationSettings;

        /// <summary>
        /// Application settings may be omitted, in which case the searchers use the Int32.MaxValue
        /// plugin timeout.
        /// </summary>
        public MemorySearcherFactory(Zaldaro.Logging.ILogger logger, IVolatilityFeatureFactory volatilityFactory, IEngineTelemetryManager telemetry, IApplicationSettings applicationSettings = null)
        {
            _logger = logger;
            _volatilityFactory = volatilityFactory;
            _telemetry = telemetry;
            _applicationSettings = applicationSettings;
        }

        public ISearcher Create(IThreadWorkFarm workFarm, IFileSystemSearcher searcher, ICaseWriter caseWriter, ISourceReloader sourceReloader)
        {
            return new MemorySearcher(searcher, caseWriter, _volatilityFactory, workFarm, SearchStatusController.Instance, _telemetry, sourceReloader, _applicationSettings);
        }
    }
}
