using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Model.Case.Jobs;
using SearchInformation = Zaldaro.Application.Search.SearchDefinitions.SearchInformation;

namespace Zaldaro.Engine.Common.Search
{
    /// <summary>
    /// Searches one file system: sets up the search information (root source, hunters), enumerates
    /// its files, gives each a case source and hands it to the file searcher for parsing and
    /// carving on the work farm, then waits for the farm and flushes the hits.
    /// </summary>
    public sealed class FileSystemSearcher : IFileSystemSearcher
    {
        private readonly IFileSearcher _fileSearcher;
        private readonly IFileEnumeratorFactory _fileEnumeratorFactory;
        private readonly ISearchInfoInitializer _searchInfoInitializer;
        private readonly ICaseWriter _caseWriter;
        private readonly ICaseRootSourceWriter _rootSourceWriter;
        private readonly ISourceReloader _sourceReloader;
        private readonly IThreadWorkFarm _workFarm;
        private readonly SearchStatusController _searchStatus;
        private readonly IFileLoggerHelper _fileLoggerHelper;
        private readonly Zaldaro.Logging.ILogger _logger;
        private volatile bool _stopped;

        public FileSystemSearcher(
            IFileSystem fileSystem,
            IFileSearcher fileSearcher,
            IFileEnumeratorFactory fileEnumeratorFactory,
            ISearchInfoInitializer searchInfoInitializer,
            ICaseWriter caseWriter,
            ICaseRootSourceWriter rootSourceWriter,
            ISourceReloader sourceReloader,
            IThreadWorkFarm workFarm,
            SearchStatusController searchStatus,
            IFileLoggerHelper fileLoggerHelper,
            Zaldaro.Logging.ILogger logger)
        {
            FileSystem = fileSystem;
            _fileSearcher = fileSearcher;
            _fileEnumeratorFactory = fileEnumeratorFactory;
            _searchInfoInitializer = searchInfoInitializer;
            _caseWriter = caseWriter;
            _rootSourceWriter = rootSourceWriter;
            _sourceReloader = sourceReloader;
            _workFarm = workFarm;
            _searchStatus = searchStatus;
            _fileLoggerHelper = fileLoggerHelper;
            _logger = logger;
            // Problems from the file searcher are re-raised with this searcher as the sender.
            _fileSearcher.SearchProblemEncountered += (sender, args) => SearchProblemEncountered?.Invoke(this, args);
        }

        public event EventHandler<SearchFailedEventArgs> SearchFailed;

        public event EventHandler<SearchProblemEventArgs> SearchProblemEncountered;

        public IFileSystem FileSystem { get; }

        public void RegisterFeatures(ISearchDefinition searchDef, IEngineGatherer gatherer, IEnumerable<IPreProcessingResult> preProcessingResults)
        {
            // A file system search registers no engine feature of its own.
        }

        public Task Search(IScanInformation<ISource> scanInfo, ISearchDefinition searchDef, IEnumerable<IFileSystem> fileSystems, IHunterSearchManager hunterSearchManager)
        {
            // Runs on the thread pool. A failure does not fault the returned task; it is reported
            // only through SearchFailed, and the task completes normally.
            return Task.Run(() =>
            {
                try
                {
                    SearchFileSystem(scanInfo, searchDef, fileSystems, hunterSearchManager);
                }
                catch (Exception exception)
                {
                    SearchFailed?.Invoke(this, new SearchFailedEventArgs(exception));
                }
            });
        }

        public void CarveFile(string path, ISearchInformation searchInfo, ISearchDefinition searchDefinition)
        {
            // Mutates the given search information: its Path is overwritten, and CurrentSource
            // falls back to OriginalSource when unset. The search definition argument is not used
            // here.
            var file = FileSystem.GetFile(path);
            searchInfo.Path = path;
            if (searchInfo.CurrentSource == null)
            {
                searchInfo.CurrentSource = searchInfo.OriginalSource;
            }
            _fileSearcher.CarveIt(file, searchInfo, new List<HuntStatusId>());
        }

        public Task Stop()
        {
            // Only sets the flag, which is checked before each file. A file already being searched
            // finishes, and folder sources are still all created. Finalizing and flushing still
            // run.
            _stopped = true;
            return Task.FromResult(true);
        }

        public void Dispose()
        {
        }

        private void SearchFileSystem(IScanInformation<ISource> scanInfo, ISearchDefinition searchDef, IEnumerable<IFileSystem> fileSystems, IHunterSearchManager hunterSearchManager)
        {
            _searchStatus.StartSearchDefinition(searchDef);
            // Type is set after setup, so the value from setup is always replaced with
            // AllFilesAndFolders.
            var searchInfo = _searchInfoInitializer.SetupSearchInfo(searchDef, scanInfo, searchDef.LocationInfo, fileSystems, hunterSearchManager,
                _caseWriter, null, null, null, _workFarm.NumberOfWorkers, _rootSourceWriter, _sourceReloader, (definition, fileSystem) => { });
            searchInfo.Type = SearchType.AllFilesAndFolders;
            // File sources are keyed under the root source's path, as the container root source sets it.
            if (searchInfo.FileFolderSourcePrefix == null)
            {
                // Set only when setup left the prefix null. It becomes empty when the original
                // source has no path among the explored sources.
                searchInfo.FileFolderSourcePrefix = scanInfo.ExploredSources.GetPathBySource(searchInfo.OriginalSource) ?? string.Empty;
            }

            var enumerator = _fileEnumeratorFactory.Create(FileSystem, _fileLoggerHelper, _logger);
            var (directories, files) = enumerator.EnumerateFiles(FileSystem.Root.Path, true, int.MaxValue);
            _logger.Info($"Enumerated {files.Count} files in {directories.Count} folders of {FileSystem.FriendlyName}.");
            _searchStatus.StartSearchTypeFileCount(SearchType.AllFilesAndFolders, _workFarm.NumberOfWorkers);
            // The total is the full enumerated count, even when a stop or cancel ends the loop
            // early.
            _searchStatus.SetTotalNumFiles(SearchType.AllFilesAndFolders, files.Count);

            // Folders come first, parents before children, so each file finds its folder's source.
            foreach (var directory in directories.Where(d => d != FileSystem.Root.Path))
            {
                _caseWriter.SourceWriter.CreateSourceForDirectory(new SearchInformation(searchInfo, false) { Path = directory }, directory);
            }

            // Stop and cancel are checked before each file. Once either is seen, TakeWhile takes
            // no later file.
            foreach (var path in files.TakeWhile(p => !_stopped && !_searchStatus.IsSearchCancelled()))
            {
                // A separate search information per file keeps its Path and CurrentSource off the
                // shared one.
                var fileInfo = new SearchInformation(searchInfo, false) { Path = path };
                fileInfo.CurrentSource = _caseWriter.SourceWriter.CreateSourceForFile(fileInfo, path);
                _fileSearcher.SearchFullFile(FileSystem.GetFile(path), fileInfo, searchDef, true);
                // Failed parsed items are carved after every file, not once at the end.
                _fileSearcher.CarveFailedParsedItems();
            }

            // Finalize, complete and flush run after a stop or cancel as well, so hits found so
            // far are written.
            _fileSearcher.FinalizeSearch(searchDef);
            _searchStatus.CompleteSearchType(SearchType.AllFilesAndFolders);
            _caseWriter.ArtifactWriter.Flush();
        }
    }
}
