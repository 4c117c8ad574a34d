/*
 * Feeds a search's files into parsing and carving work on a shared thread work farm. It also
 * drains the farm's return queue, which holds files that parse items hand back for carving.
 * SearchFullFile skips sources whose hash is on the skip list and opens the content once to log
 * mobile file mapping and record a MIME type. Then, depending on the searching mode, it queues a
 * parse-only item, queues a parse item whose callback sends the file back for carving, or carves
 * the file directly. ProcessReturnQueue carves queued files on the calling thread, and
 * CarveFailedParsedItems triggers it every so many calls. FinalizeSearch waits for the workers,
 * drains the queue, waits again and then marks the search definition complete.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zip;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Settings;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Artifacts.Api.Properties;
using Zaldaro.Contracts;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Engine.Common.Multithreading.WorkItemParser;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Profiling;
using Zaldaro.Logging;
using Zaldaro.Matching.Api;
using Zaldaro.Model.Case.Errors;
using Zaldaro.Utilities.Monads;
using DiscUtils;
using System.IO;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Artifacts.Api.Hunters;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Localization;
using Zaldaro.Model.Case;
using MimeTypes;
using MimeTypeCarver = MimeTypes.MimeTypeCarver;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class FileSearcher : IFileSearcher
    {
        private readonly int _processReturnQueueThreshold;
        private readonly IDatabaseSchemaLogger _databaseSchemaLogger;
        private readonly IMimeTypeRetriever _mimeTypeRetriever;
        private readonly SearchStatusController _searchStatus;
        private readonly IThreadWorkFarm _workFarm;
        private readonly ILogger _logger;
        private readonly IStreamSearcher _streamSearcher;
        private readonly ICaseWriter _caseWriter;
        private readonly IExecutionStopwatchFactory _stopwatchFactory;
        private readonly MapDriveSettings _mapDriveSettings;
        private readonly IPatternEngineBuilderFactory _patternEngineBuilderFactory;
        private readonly SearchingMode _searchingMode;
        /// <summary>
        /// This is the queue instance the work farm exposes. Parse work items add files to it
        /// through CarvingCallback, and ProcessReturnQueue takes them off.
        /// </summary>
        private readonly ConcurrentQueue<ReturnQueueWorkItem> _returnQueue;
        /// <summary>
        /// Set while ProcessReturnQueue is draining, so a call made during a drain returns without
        /// doing anything.
        /// </summary>
        private bool _processingReturnQueue;
        /// <summary>
        /// Counts CarveFailedParsedItems calls since that method last drained the queue, and is
        /// reset to zero after each such drain.
        /// </summary>
        private int _numFilesSincePRQ;
        /// <summary>
        /// Running byte total of every file CarveIt reads. It is updated with Interlocked.Add and
        /// reported as the byte total of the current search type.
        /// </summary>
        private long _totalNumBytes;

        public event EventHandler<SearchProblemEventArgs> SearchProblemEncountered;

        public FileSearcher(
            IThreadWorkFarm workFarm,
            int processReturnQueueThreshold,
            ICaseWriter caseWriter,
            IStreamSearcher streamSearcher,
            IExecutionStopwatchFactory stopwatchFactory,
            IDatabaseSchemaLogger databaseSchemaLogger,
            IMimeTypeRetriever mimeTypeRetriever,
            SearchStatusController searchStatus,
            MapDriveSettings mapDriveSettings,
            IPatternEngineBuilderFactory patternEngineBuilderFactory,
            SearchingMode searchingMode,
            ILogger logger)
        {
            _workFarm = workFarm;
            _returnQueue = workFarm.ReturnQueue;
            _processReturnQueueThreshold = processReturnQueueThreshold;
            _caseWriter = caseWriter;
            _streamSearcher = streamSearcher;
            _stopwatchFactory = stopwatchFactory;
            _databaseSchemaLogger = databaseSchemaLogger;
            _mimeTypeRetriever = mimeTypeRetriever;
            _searchStatus = searchStatus;
            _mapDriveSettings = mapDriveSettings;
            _patternEngineBuilderFactory = patternEngineBuilderFactory;
            _searchingMode = searchingMode;
            _logger = logger;
        }

        /// <summary>
        /// Drains only on the call that pushes the counter past the threshold. With a threshold of
        /// 3, the fourth call drains and resets the count to 0, so the next drain happens on the
        /// eighth call.
        /// </summary>
        public void CarveFailedParsedItems()
        {
            if (++_numFilesSincePRQ > _processReturnQueueThreshold)
            {
                ProcessReturnQueue();
                _numFilesSincePRQ = 0;
            }
        }

        public void SearchFullFile(
            IFile file,
            ISearchInformation searchInfo,
            ISearchDefinition searchDef,
            bool doParsing)
        {
            // Same as the five-argument overload with parsingOnly false. When both parsing and
            // carving are enabled, the parse item can therefore hand files back for carving.
            SearchFullFile(file, searchInfo, searchDef, doParsing, false);
        }

        public void SearchFullFile(
            IFile file,
            ISearchInformation searchInfo,
            ISearchDefinition searchDef,
            bool doParsing,
            bool parsingOnly)
        {
            // A file whose source MD5 or SHA1 is on the skip list is not opened at all.
            if (IsSourceSkipped(searchInfo.FileHashListOptions, searchInfo.CurrentSource))
            {
                return;
            }

            var fileContentStream = GetFileContentStream(file, searchInfo);
            if (!fileContentStream.HasValue)
            {
                // Exception was logged last time it was attempted to retrieve the file content and not
                // thrown since file system errors are not recoverable.
                // Otherwise continue carving / parsing process.
                return;
            }

            var fileStream = fileContentStream.Value;
            if (fileStream == null)
            {
                return;
            }

            // This stream is used only for the mapping log and MIME sniffing, and it is disposed
            // before any searching starts. CarveIt opens the file content again.
            using (fileStream)
            {
                if (searchInfo.IsMobile && _mapDriveSettings.FileMapping)
                {
                    // Rewinds before each consumer, so both the mapping logger and the MIME
                    // sniffer start reading at the first byte.
                    fileStream.Seek(0, SeekOrigin.Begin);
                    _databaseSchemaLogger.LogFile(file, searchInfo.FileSystem, _caseWriter.AttachmentsConfiguration);
                }

                // When the search definition reloads sources, the MIME type attribute is not
                // written.
                if (!searchDef.ReloadSources)
                {
                    fileStream.Seek(0, SeekOrigin.Begin);
                    _mimeTypeRetriever.WriteMimeType(fileStream, searchInfo.CurrentSource, _caseWriter.SourceWriter);
                }
            }

            // Recorded on the shared search info before the per-file SearchInformation objects
            // below are built from it.
            searchInfo.Path = file.Path;

            _searchStatus.UpdateSearcherThreadStatus(string.Format(EngineStrings.SearchStatus_ProbingSearcherThread,
                    searchInfo.FileSystem.Beautify(file.Path)));

            // If parsing is requested and enabled, the file gets a parse-only item when
            // parsingOnly is set or carving is off, and otherwise a parse item with the carving
            // callback. Without parsing, the file is carved directly if carving is enabled. If
            // neither applies, nothing is queued.
            if (doParsing && _searchingMode.IncludesParsing())
            {
                if (parsingOnly || !_searchingMode.IncludesCarving())
                {
                    ParseOnlyIt(file, new SearchInformation(searchInfo, false));
                }
                else
                {
                    ParseIt(file, new SearchInformation(searchInfo, false));
                }
            }
            else if (_searchingMode.IncludesCarving())
            {
                // An empty hunt status list means no status asks for carving to be skipped.
                CarveIt(file, new SearchInformation(searchInfo, false), new List<HuntStatusId>());
            }
        }

        public void FinalizeSearch(ISearchDefinition searchDef)
        {
            // When the search is cancelled, the workers are not awaited and the return queue is
            // not drained, but the definition is still marked complete.
            if (!_searchStatus.IsSearchCancelled())
            {
                //wait for worker threads to finish and process the relevant carvings found (probe hits)
                _workFarm.WaitForWorkerThreads();
                ProcessReturnQueue();
                //wait for more worker threads to finish after processing probe hits
                _workFarm.WaitForWorkerThreads();
            }
            // Search definition is done only after the work farm is done,
            // meaning only after all work items have been completed including
            // the return queue
            _searchStatus.CompleteSearchDefinition(searchDef);
        }

        public void ProcessReturnQueue()
        {
            if (!_processingReturnQueue)
            {
                _processingReturnQueue = true;

                // Loops until the queue is empty or the search is cancelled. Items still queued at
                // cancellation stay in the queue.
                while (_returnQueue.Count > 0)
                {
                    if (_searchStatus.IsSearchCancelled())
                    {
                        _logger.Info("Skipping processing of return queue item due to search cancellation.");
                        break;
                    }
                    ReturnQueueWorkItem redirect;
                    // TryDequeue can fail if another consumer emptied the queue after the Count
                    // check. The loop then just checks Count again.
                    if (_returnQueue.TryDequeue(out redirect))
                    {
                        _searchStatus.UpdateSearcherThreadStatus(string.Format(
                            EngineStrings.SearchStatus_ProbingSearcherThread,
                            redirect.SearchInfo.FileSystem.Beautify(redirect.File.Path)));
                        CarveIt(redirect.File, redirect.SearchInfo, redirect.HuntStatuses);
                    }
                }

                _processingReturnQueue = false;
            }
        }

        public void ParseIt(IFile file, SearchInformation searchInfo)
        {
            // CarvingCallback lets the parse item send the file and its hunt statuses to the
            // return queue, where ProcessReturnQueue later carves it.
            ParsedWorkItem workItem = new ParsedWorkItem(file, searchInfo, CarvingCallback, _stopwatchFactory, _patternEngineBuilderFactory);
            _workFarm.AddWork(workItem);
        }

        public void ParseOnlyIt(IFile file, SearchInformation searchInfo)
        {
            // No carving callback is passed, so files parsed this way never reach the return
            // queue.
            ParsedOnlyWorkItem workItem = new ParsedOnlyWorkItem(file, searchInfo, _stopwatchFactory, _patternEngineBuilderFactory);
            _workFarm.AddWork(workItem);

            // Increment the number of files searched since we won't know for sure if
            // they were probed for carving or not.
            _searchStatus.ProgressNumFilesSearched(searchInfo.Type, 1);
        }

        public void CarveIt(IFile file, ISearchInformation searchInfo, IReadOnlyCollection<HuntStatusId> huntStatuses)
        {
            // Both skip paths still count the file as searched, so the progress file count stays
            // complete.
            if (huntStatuses.Contains(HuntStatus.SkipCarvingCompletely))
            {
                // Increment the number of files searched since we are actually skipping it.
                _searchStatus.ProgressNumFilesSearched(searchInfo.Type, 1);
                return;
            }
            // Files that are empty or have no known size are counted but never read. For example,
            // a 0-byte file returns here before anything is added to the byte total.
            if (file.Size == null || file.Size <= 0)
            {
                // Increment the number of files searched since we are actually skipping it.
                _searchStatus.ProgressNumFilesSearched(searchInfo.Type, 1);
                return;
            }
            // The total accumulates over every carved file, whatever its search type. For example,
            // files of 100 and 250 bytes report 100 and then 350.
            _searchStatus.SetTotalNumBytes(searchInfo.Type, System.Threading.Interlocked.Add(ref _totalNumBytes, file.Size ?? 0));
            var fileContentStream = file.Content.GetStream();
            // A null stream returns here without advancing the searched-file count.
            if (fileContentStream == null)
            {
                return;
            }

            // The stream is not disposed here; it is passed on with Ownership.Dispose.
            _streamSearcher.SearchStream(fileContentStream, file, searchInfo, huntStatuses, Ownership.Dispose);

            // The number of files searched against probes is incremented after
            // probing has finished because probing is done asynchronously so
            // it is not complete even after the TryWorkOn function returns.
            _searchStatus.ProgressNumFilesSearched(searchInfo.Type, 1);
        }

        /// <summary>
        /// Returns true only when skipping is enabled and the source's MD5 or SHA1 appears in
        /// FilesToSkip. Null options, a null source or empty hashes all mean the file is searched.
        /// </summary>
        private static bool IsSourceSkipped(IFileHashListOptions options, Zaldaro.Axiom.Model.Case.Api.Sources.ISource source)
        {
            if (options == null || source == null)
            {
                return false;
            }

            if (!options.FileSkippingEnabled)
            {
                return false;
            }

            if (string.IsNullOrEmpty(source.MD5Hash) == false &&
                options.FilesToSkip.Contains(source.MD5Hash))
            {
                return true;
            }

            if (string.IsNullOrEmpty(source.SHA1Hash) == false &&
                options.FilesToSkip.Contains(source.SHA1Hash))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Because the queue is a ConcurrentQueue, enqueueing here can overlap with dequeueing in
        /// ProcessReturnQueue.
        /// </summary>
        private void CarvingCallback(SearchInformation searchInfo, IReadOnlyCollection<HuntStatusId> huntStatuses, IFile file)
        {
            _returnQueue.Enqueue(new ReturnQueueWorkItem(file, searchInfo, huntStatuses));
        }


        /// <summary>
        /// Turns GetStream into an optional. It returns None for a null stream, for a zip with an
        /// unsupported compression method, or for a reparse point whose content can't be read. Any
        /// other failure is logged and rethrown.
        /// </summary>
        private IOptional<SparseStream> GetFileContentStream(IFile file, ISearchInformation searchInfo)
        {
            try
            {
                var stream = file.Content.GetStream();
                return stream == null ? Optional.None<SparseStream>() : Optional.Some(stream);
                // IWithPathInformation.EngineDoScanPath will always cover the immediate case,
                // but there are some cases further below where this might be triggered, 
                // for example a Zip file with an error, so handle it here too. 

            }
            catch (ZipException zipException)
            {
                // Ionic doesn't have a programatic way of determining if these errors occur, so
                // I'm left with checking the message...  

                if (zipException.Message.Contains("uses an unsupported compression method"))
                {
                    // Reports this failure as a missing-data search problem through the event
                    // instead of throwing, so the search carries on with other files.
                    var args = new SearchProblemEventArgs(searchInfo.Scan.ScanId, searchInfo.EvidenceNumber, file.Path, null, ErrorGroupRegistry.MissingData, ErrorReasonRegistry.GenericFailure, zipException, "Deflate64 - Unsupported compression method");
                    SearchProblemEncountered?.Invoke(this, args);
                    return Optional.None<SparseStream>();
                }

                _logger.Error("Unable to get the contents of the archive file at " + file.Path);

                // An exception rethrown here is not caught by the general handler below, because
                // catch clauses of the same try don't catch each other's exceptions.
                throw;
            }
            catch (Exception e)
            {
                // If it's a symlink, and we can't find the source:
                if ((file.Attributes & FileAttributes.ReparsePoint) != 0)
                {
                    _logger.Error("Unable to resolve symlink of the file at '" + file.Path + "'", e);
                    return Optional.None<SparseStream>();
                }
                else
                {
                    _logger.Error("Unable to get the contents of the file at " + file.Path);
                    throw;
                }
            }
        }
    }
}
