/*
 * Tracks a search run that goes through a list of search definitions, each with several search
 * types, and turns counts reported by worker code into per-type progress, overall progress, an ETA
 * and status-line text. Callers first Initialize with the definitions. Then, for each definition,
 * they call StartSearchDefinition, start each type in file-count or byte-count mode, report totals
 * and processed counts, and complete the type and the definition; CompleteSearch ends the run.
 * Per-type SearchStatus objects live in a TotalProgress table, and the one for the active type is
 * held in _curSearch. Counter and state changes happen mostly under _searchStateLock, which
 * GetSnapshot also takes to read them.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DiscUtils.Reporting;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Localization;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.SearchStatus
{
    public sealed class SearchStatusController : IEngineSearchStatusController, ISearchStatusController, ISearchDefinitionStatusController, IDisposable
    {
        /// <summary>
        /// Created lazily by Instance; the constructor is internal, so outside the assembly
        /// Instance is the way to get a controller.
        /// </summary>
        private static SearchStatusController _instance;
        private static readonly object _syncLock = new object();

        /// <summary>
        /// Sentinel returned by GetEta while totals are still being counted or the speed has not
        /// yet been measured (Enumerating or Calculating state).
        /// </summary>
        internal static readonly TimeSpan REMAINING_INDETERMINATE = TimeSpan.MinValue;

        /// <summary>
        /// Stored as the type's progress by ResetVars until counts arrive; TotalProgress clamps
        /// negative progress to 0 when averaging.
        /// </summary>
        private const double PROGRESS_PERCENT_INDETERMINATE = -1;

        /// <summary>
        /// Measures the whole run: started by the first ResetVars, paused on suspend and stopped by
        /// CompleteSearch; each type's own time is kept in its SearchStatus.
        /// </summary>
        private readonly System.Diagnostics.Stopwatch _scanStopwatch;
        /// <summary>
        /// Holds one SearchStatus per definition and search type and is rebuilt by Initialize;
        /// _curSearch points at one entry of it.
        /// </summary>
        private readonly ITotalProgress _curTotalProgress;

        /// <summary>
        /// True between Initialize and StartSearchDefinition, so CancelSearch can act before
        /// IsSearchRunning becomes true.
        /// </summary>
        private bool _searchPending;
        /// <summary>
        /// Set by CancelSearch together with cancelling the token, and reported by
        /// IsSearchCancelled.
        /// </summary>
        private bool _cancellationPending;
        private ISearchDefinition _activeSearchDefinition;
        private SearchType _activeSearchType;
        /// <summary>
        /// A set, so a definition finished more than once is stored once.
        /// </summary>
        private readonly HashSet<ISearchDefinition> _finishedSearchDefinitions;

        private readonly CancellationTokenSource _cancellationTokenSource;

        // stuff for getting ETA
        #region StatusLine
        private int _numFilesSearched;
        /// <summary>
        /// Set by SetTotalNumFiles; it is the divisor for file-count progress and the base of the
        /// remaining count in the ETA.
        /// </summary>
        private int _totalNumFiles;
        /// <summary>
        /// Count at the previous ETA update; the difference from _numFilesSearched is the sample
        /// for the moving average.
        /// </summary>
        private int _prevNumFilesSearched;

        private long _numBytesSearched;
        private long _totalNumBytes;
        private long _prevNumBytesSearched;

        /// <summary>
        /// Speed used for the ETA, in files or bytes depending on _progressMode. ResetVars sets it
        /// to 1, the Calculating step seeds it from count divided by elapsed seconds, and later
        /// updates smooth it with SF.
        /// </summary>
        private double _avgSpeed = 1;

        /// <summary>
        /// Chosen by StartSearchTypeFileCount or StartSearchTypeByteCount; progress calls of the
        /// other kind are ignored while it is set.
        /// </summary>
        private SearchStatusProgressMode _progressMode;

        /// <summary>
        /// Status object of the active type, taken from _curTotalProgress; it is null after
        /// Initialize until a type is started, which GetSnapshot treats as nothing to report.
        /// </summary>
        private SearchStatus _curSearch;
        /// <summary>
        /// Guards the counters, the active definition and type, _curSearch and the finished set.
        /// Monitor locks are re-entrant, so methods holding it can call ResetVars, which takes it
        /// again.
        /// </summary>
        private readonly object _searchStateLock = new object();
        /// <summary>
        /// Status-line text shown only while the active type is Enumerating; it is set through the
        /// UpdateStatusLine methods, including from DiscUtils reports.
        /// </summary>
        private string _enumStatusLineTitle;
        private string _enumStatusLineValue;
        /// <summary>
        /// Weight of the newest sample in the moving average: with _avgSpeed 100 and 300 files
        /// since the last update, the new value is 0.005*300 + 0.995*100 = 101, so the average
        /// moves slowly.
        /// </summary>
        private const double SF = 0.005;
        /// <summary>
        /// Set when a total first arrives (Enumerating to Calculating); the Calculating step
        /// divides the count so far by the time since then.
        /// </summary>
        private DateTime _searchStartTime;
        /// <summary>
        /// Divisor that turns the byte speed into MB for the status line.
        /// </summary>
        private const int SIZE_MB = 1024 * 1024; //1024bytes * 1024kbytes

        #endregion StatusLine
        internal SearchStatusController()
        {
            _finishedSearchDefinitions = new HashSet<ISearchDefinition>();
            _scanStopwatch = new System.Diagnostics.Stopwatch();
            _curTotalProgress = new TotalProgress();
            _cancellationTokenSource = new CancellationTokenSource();
            // Built once here, so DiscUtilsReporter is set for the life of the instance.
            DiscUtilsReporter = CreateDiscUtilsReporter();
        }

        /// <summary>
        /// Raised by OnSearchStart after each file-count or byte-count type starts;
        /// StartLiveSystemSearch raises neither this nor SearchTypeStarted.
        /// </summary>
        public event EventHandler SearchStart;
        /// <summary>
        /// Raised by CompleteSearch only while a search is running, after IsSearchRunning has been
        /// cleared.
        /// </summary>
        public event EventHandler<System.EventArgs> SearchComplete;
        public event EventHandler<SearchDefinitionChangedEventArgs> SearchDefinitionStarted;
        public event EventHandler<SearchDefinitionChangedEventArgs> SearchDefinitionFinished;
        public event EventHandler<SearchTypeStatusChangedEventArgs> SearchTypeStarted;
        public event EventHandler<SearchTypeStatusChangedEventArgs> SearchTypeFinished;

        /// <summary>
        /// Raised by the ActiveSearchType setter only when the active type actually changes.
        /// </summary>
        internal event EventHandler<SearchTypeChangedEventArgs> ActiveSearchTypeChanged;

        internal enum SearchStatusProgressMode
        {
            FileCount,
            ByteCount,
        }

        public static SearchStatusController Instance
        {
            get
            {
                // Double-checked creation: the unlocked check skips the lock once the instance
                // exists, and the check inside the lock keeps two first callers from each building
                // one.
                if (_instance == null)
                {
                    lock (_syncLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new SearchStatusController();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Set by StartSearchDefinition and cleared by OnSearchComplete; CompleteSearch returns
        /// early when it is false, and CancelSearch does too unless _searchPending is set.
        /// </summary>
        public bool IsSearchRunning { get; private set; }

        public TimeSpan ElapsedTime
        {
            get
            {
                return _scanStopwatch.Elapsed;
            }
        }
        /// <summary>
        /// Returns the live set, not a copy; GetSnapshot copies it under the lock.
        /// </summary>
        public IReadOnlyCollection<ISearchDefinition> FinishedSearchDefinitions
        {
            get
            {
                return _finishedSearchDefinitions;
            }
        }
        /// <summary>
        /// One display line per worker thread, reallocated by ResetVars when the thread count
        /// changes.
        /// </summary>
        public string[] ThreadsWorkItems { get; private set; }

        public CancellationToken CancellationToken => _cancellationTokenSource.Token;

        public string SearcherThreadStatus { get; private set; } = string.Empty;

        public DiscUtils.Reporting.IDiscUtilsReporter DiscUtilsReporter { get; }

        public bool HadThreadTimeout { get; set; }

        private SearchType ActiveSearchType
        {
            get
            {
                return _activeSearchType;
            }
            set
            {
                // Assigning the current type again is a no-op, so no event is raised.
                if (_activeSearchType == value)
                {
                    return;
                }

                var curSearchType = _activeSearchType;

                _activeSearchType = value;

                // Copying the delegate first means a handler removed on another thread between the
                // null check and the call cannot cause a null invocation.
                var activeSearchTypeChanged = ActiveSearchTypeChanged;

                if (activeSearchTypeChanged != null)
                {
                    // Reads the active definition's evidence number, so while anyone listens a
                    // definition must be set before the type changes; Initialize assigns the field
                    // directly and raises no event while the definition is null.
                    var changedEventArg = new SearchTypeChangedEventArgs(
                        lastSearchTypeName: Zaldaro.Application.Search.SearchDefinitions.Searches.NameOf(curSearchType),
                        nextSearchTypeName: Zaldaro.Application.Search.SearchDefinitions.Searches.NameOf(_activeSearchType),
                        evidenceNumber: _activeSearchDefinition.LocationInfo.EvidenceNumber);

                    activeSearchTypeChanged(this, changedEventArg);
                }
            }
        }

        //status line display
        public void UpdateStatusLineTitle(string title)
        {
            _enumStatusLineTitle = title;
        }

        public void UpdateStatusLineValue(string value)
        {
            _enumStatusLineValue = value;
        }

        public void UpdateStatusLineValue(int value)
        {
            _enumStatusLineValue = value.ToString();
        }

        public void UpdateSearcherThreadStatus(string newStatus)
        {
            SearcherThreadStatus = newStatus;
        }

        public bool IsSearchCancelled()
        {
            return _cancellationPending;
        }

        /// <summary>
        /// Pauses the per-type and whole-run stopwatches on suspend and restarts them on resume, so
        /// time asleep is not counted as elapsed time; other power modes are ignored.
        /// </summary>
        public void OnPowerModeChanged(PowerModes mode)
        {
            if (mode == PowerModes.Suspend)
            {
                if (_curSearch != null)
                {
                    _curSearch.Stop();
                }
                _scanStopwatch.Stop();
            }
            else if (mode == PowerModes.Resume)
            {
                if (_curSearch != null)
                {
                    _curSearch.Start();
                }
                _scanStopwatch.Start();
            }
        }

        // TimeElapsed for each type and for each evidence is tabulated seperately
        public void StartSearchDefinition(ISearchDefinition searchDefinition)
        {
            _activeSearchDefinition = searchDefinition;
            // If a type was still active, setting None raises ActiveSearchTypeChanged with this
            // new definition's evidence number.
            ActiveSearchType = SearchType.None;
            IsSearchRunning = true;
            // From now on, CancelSearch depends on IsSearchRunning instead of the pending flag.
            _searchPending = false;
            SearchDefinitionStarted?.Invoke(this, new SearchDefinitionChangedEventArgs(searchDefinition));
        }

        public void StartLiveSystemSearch()
        {
            lock (_searchStateLock)
            {
                // Live search runs as its own type under the active definition; its entry must
                // exist in the table built by Initialize, or the dictionary lookup throws.
                ActiveSearchType = SearchType.Live;

                //load the search status for the type
                _curSearch = _curTotalProgress.GetSearchStatus(_activeSearchDefinition, SearchType.Live);

                //reset curSearch
                ResetVars(0);
            }

            // ResetVars(0) above leaves no per-thread slots; the progress mode is left unchanged,
            // and no start events are raised for live search.
            UpdateSearcherThreadStatus("Collecting live system artifacts...");
            UpdateStatusLineTitle("Searching live system...");
        }

        /// <summary>
        /// Zeroes the counts, marks the active type's status as Enumerating with indeterminate
        /// progress and starts its stopwatch. The whole-run stopwatch starts only if it is not
        /// already running, so the first type of the run starts it. Totals are not changed here;
        /// the SetTotal methods replace them.
        /// </summary>
        public void ResetVars(int numThreads)
        {
            lock (_searchStateLock)
            {
                _numFilesSearched = 0;
                _numBytesSearched = 0;

                _prevNumFilesSearched = 0;
                _prevNumBytesSearched = 0;
                _avgSpeed = 1;

                if (_curSearch != null)
                {
                    _curSearch.State = SearchStatusState.Enumerating;
                    _curSearch.Progress = PROGRESS_PERCENT_INDETERMINATE;
                    _curSearch.Start();
                }
            }

            if (!_scanStopwatch.IsRunning)
            {
                _scanStopwatch.Start();
            }

            // Slots are rebuilt only when the count changes: a 4-thread type after another
            // 4-thread type keeps the old lines, while going from 4 to 0 leaves an empty array.
            if (ThreadsWorkItems == null || ThreadsWorkItems.Length != numThreads)
            {
                ThreadsWorkItems = new string[numThreads];
                for (int i = 0; i < numThreads; i++)
                {
                    // Fills each slot with a placeholder so the display has a line per thread
                    // before any work is reported.
                    UpdateThreadWorkItem(i, "---");
                }
            }
        }

        /// <summary>
        /// Start a new search
        /// </summary>
        /// <param name="type">SearchType to specify which type of search to set up</param>
        /// <param name="numThreads">Number of worker threads</param>
        public void StartSearchTypeFileCount(SearchType type, int numThreads)
        {
            lock (_searchStateLock)
            {
                ActiveSearchType = type;

                // The dictionary lookup throws if this definition or type was not passed to
                // Initialize.
                _curSearch = _curTotalProgress.GetSearchStatus(_activeSearchDefinition, type);

                _progressMode = SearchStatusProgressMode.FileCount;
                ////reset curSearch            
                ResetVars(numThreads);
            }

            // The events are raised after the lock is released, so handlers do not run while
            // holding it.
            SearchTypeStarted?.Invoke(this, new SearchTypeStatusChangedEventArgs(type));

            OnSearchStart();
        }

        /// <summary>
        /// Start a new search
        /// </summary>
        /// <param name="type">SearchType to specify which type of search to set up</param>
        /// <param name="numThreads">Number of worker threads</param>
        public void StartSearchTypeByteCount(SearchType type, int numThreads)
        {
            lock (_searchStateLock)
            {
                ActiveSearchType = type;

                _curSearch = _curTotalProgress.GetSearchStatus(_activeSearchDefinition, type);

                _progressMode = SearchStatusProgressMode.ByteCount;
                ////reset curSearch            
                ResetVars(numThreads);
            }

            SearchTypeStarted?.Invoke(this, new SearchTypeStatusChangedEventArgs(type));

            OnSearchStart();
        }

        public void CompleteSearchDefinition(ISearchDefinition searchDefinition)
        {
            // Marks the current type complete with full progress. Because CompleteSearchType skips
            // a definition's last type, this is where the last type becomes Completed.
            lock (_searchStateLock)
            {
                if (_curSearch != null)
                {
                    _curSearch.Progress = 1;
                    _curSearch.State = SearchStatusState.Completed;
                }

                ActiveSearchType = SearchType.None;
            }
        }

        /// <summary>
        /// Needs a started type, because _activeSearchDefinition and _curSearch are used without
        /// null checks. Any type except the definition's last is marked complete, and the active
        /// type is cleared. The last type keeps its state until CompleteSearchDefinition.
        /// SearchTypeFinished is raised inside the lock, unlike SearchTypeStarted.
        /// </summary>
        public void CompleteSearchType(SearchType type)
        {
            lock (_searchStateLock)
            {
                // change to next search type if it's not ending completely
                if (!_activeSearchDefinition.IsLastSearchType(type))
                {
                    _curSearch.Progress = 1;
                    _curSearch.State = SearchStatusState.Completed;

                    ActiveSearchType = SearchType.None;
                }

                SearchTypeFinished?.Invoke(this, new SearchTypeStatusChangedEventArgs(type));
            }
        }
        /// <summary>
        /// Sets the total number of files for progress/ETA calculations
        /// </summary>
        public void SetTotalNumFiles(SearchType type, int totalNumFiles)
        {
            lock (_searchStateLock)
            {
                //skip/ignore if the type is not active (this shouldn't happen but sometimes files is still running even if it is supposed to be complete)
                if (_curSearch == null || type != _activeSearchType)
                {
                    // Counts for a type that is no longer active are dropped, as are calls made
                    // before any type is loaded.
                    return;
                }

                // Replaces the total on every call. Only the first call while the type is still
                // Enumerating moves it to Calculating and starts the ETA clock, so later totals do
                // not restart the timing.
                _totalNumFiles = totalNumFiles;

                //done calculating total num files, start Calculating ETA
                if (_curSearch.State == SearchStatusState.Enumerating)
                {
                    _curSearch.State = SearchStatusState.Calculating;
                    _searchStartTime = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Increments the number of files processed by one and updates progress
        /// </summary>
        public void ProgressNumFilesSearched(SearchType type, int numFiles = 1)
        {
            lock (_searchStateLock)
            {
                //skip/ignore if the type is not active (this shouldn't happen but sometimes files is still running even if it is supposed to be complete)
                if (type != _activeSearchType || _progressMode != SearchStatusProgressMode.FileCount)
                {
                    // Ignored when another type is active or the active type runs in byte-count
                    // mode.
                    return;
                }

                // Progress is the processed count over the total: 250 of 1000 files gives 0.25.
                _numFilesSearched = _numFilesSearched + numFiles;

                //progress is based on how far along, so divide by totalFiles size
                _curSearch.Progress = (double)_numFilesSearched / _totalNumFiles;
            }
        }
        public void UpdateThreadWorkItem(int threadId, string workItem)
        {
            // Uses the default data-processors title.
            UpdateThreadWorkItem(threadId, workItem, EngineStrings.SearchStatus_DataProcessors);
        }

        public void UpdateThreadWorkItem(int threadId, string workItem, string title)
        {
            // Thread ids at or beyond the slot count are ignored; the displayed number is 1-based,
            // so thread 0 shows as 1.
            if (ThreadsWorkItems != null && ThreadsWorkItems.Length > threadId)
            {
                ThreadsWorkItems[threadId] = string.Format(EngineStrings.SearchStatus_ThreadDetails, title, Convert.ToString(threadId + 1), workItem);
            }
        }
        public double GetTotalProgress()
        {
            // Averages over every definition and type in the table, not only the active one.
            return _curTotalProgress.GetTotalProgress();
        }

        public TimeSpan GetEta()
        {
            // Returns zero when no type is active or the type has ended; otherwise it reads
            // _curSearch unchecked and relies on an active type having a status.
            if (_activeSearchType == SearchType.None || _curSearch.State == SearchStatusState.Completed || _curSearch.State == SearchStatusState.Cancelled)
            {
                return TimeSpan.Zero;
            }
            // While the total is still being counted or the speed is not yet measured, returns the
            // MinValue sentinel.
            if (_curSearch.State == SearchStatusState.Enumerating || _curSearch.State == SearchStatusState.Calculating)
            {
                return REMAINING_INDETERMINATE;
            }

            try
            {
                var avgSpeed = _avgSpeed;
                if (avgSpeed == 0)
                {
                    return TimeSpan.MaxValue;
                }
                double seconds;
                //ETA calculations here
                if (_progressMode == SearchStatusProgressMode.FileCount)
                {
                    // Remaining units over speed: 1000 files in total, 400 done and a speed of 20
                    // give (1000 - 400) / 20 = 30 seconds.
                    seconds = (_totalNumFiles - _numFilesSearched) / avgSpeed;
                }
                else
                {
                    seconds = (_totalNumBytes - _numBytesSearched) / avgSpeed;
                }
                return TimeSpan.FromSeconds(seconds);
            }
            catch (Exception)
            {
                // TimeSpan.FromSeconds throws when the seconds are too large or not a number; such
                // cases are reported as MaxValue.
                return TimeSpan.MaxValue;
            }
        }

        public void CompleteSearch()
        {
            // A second call, or a call before any definition started, does nothing.
            if (!IsSearchRunning)
            {
                return;
            }

            // end the timer
            _scanStopwatch.Stop();

            // Clears IsSearchRunning, then raises SearchComplete.
            OnSearchComplete();
        }

        public void Initialize(IEnumerable<ISearchDefinition> definitions)
        {
            // Forgets the active definition, type and status, and marks the search pending so it
            // can be cancelled before the first definition starts.
            lock (_searchStateLock)
            {
                _activeSearchDefinition = null;
                // Writes the field instead of ActiveSearchType, so no change event is raised while
                // the definition is null.
                _activeSearchType = SearchType.None;
                _curSearch = null;
                _searchPending = true;
            }

            // TotalProgress has its own lock, so the table is rebuilt outside _searchStateLock;
            // every status object is replaced, while _finishedSearchDefinitions is kept.
            _curTotalProgress.Initialize(definitions);
        }

        public void FinishCurrentSearchDefinitions()
        {
            // Copies the table's definitions, adds them to the finished set under the lock, then
            // raises SearchDefinitionFinished for each one outside the lock. The event fires for
            // every definition in the table, including ones already in the set.
            var finishedSearchDefinitions = _curTotalProgress.CurrentSearchDefinitions().ToArray();
            lock (_searchStateLock)
            {
                foreach (var definition in finishedSearchDefinitions)
                {
                    _finishedSearchDefinitions.Add(definition);
                }
            }

            foreach (var definition in finishedSearchDefinitions)
            {
                SearchDefinitionFinished?.Invoke(this, new SearchDefinitionChangedEventArgs(definition));
            }
        }

        // for file system type only 
        public void SetTotalNumBytes(SearchType type, long totalNumBytes)
        {
            lock (_searchStateLock)
            {
                //skip/ignore if the type is not active (this shouldn't happen but sometimes files is still running even if it is supposed to be complete)
                if (_curSearch == null || type != _activeSearchType)
                {
                    return;
                }

                // Works like SetTotalNumFiles for byte totals: the first total moves Enumerating
                // to Calculating and starts the ETA clock.
                _totalNumBytes = totalNumBytes;

                //done calculating total num files, start calculating ETA
                if (_curSearch.State == SearchStatusState.Enumerating)
                {
                    _curSearch.State = SearchStatusState.Calculating;
                    _searchStartTime = DateTime.Now;
                }
            }
        }

        // for file system type only
        public void ProgressNumBytesSearched(SearchType type, int numBytes)
        {
            lock (_searchStateLock)
            {
                //skip/ignore if the type is not active (this shouldn't happen but sometimes files is still running even if it is supposed to be complete)
                if (type != _activeSearchType || _progressMode != SearchStatusProgressMode.ByteCount)
                {
                    return;
                }

                // Per-call counts are int but add up in a long; progress is bytes processed over
                // total, so 512 MB of 2048 MB gives 0.25.
                _numBytesSearched = _numBytesSearched + numBytes;

                //progress is based on how far along, so divide by totalFiles size
                _curSearch.Progress = (double)_numBytesSearched / _totalNumBytes;
            }
        }

        public void CancelSearch()
        {
            // The unlocked check returns early when there is nothing to cancel, and the check is
            // repeated under the lock because the flags can change in between.
            if (!IsSearchRunning && !_searchPending)
            {
                return;
            }
            lock (_searchStateLock)
            {
                if (!IsSearchRunning && !_searchPending)
                {
                    return;
                }
                Logger.Info("Search has been requested to cancel.");
                // Sets the polled flag and cancels the token together, and clears the pending flag
                // so a later request returns early if no search is running.
                _cancellationPending = true;
                _searchPending = false;
                _cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// This updates the current progress, overall progress, and ETA.  This may get called a lot (10 times or more per second)
        /// </summary>
        public SearchStatusSnapshot GetSnapshot(bool updateEta)
        {
            lock (_searchStateLock)
            {
                // No type has been loaded since Initialize, so there is nothing to report.
                if (_curSearch == null)
                {
                    return null;
                }

                // The moving average advances only when the caller passes updateEta, so its pace
                // depends on how often callers ask for it.
                if (updateEta)
                {
                    UpdateEta();
                }

                // Everything is read under one lock, so progress, counts, ETA and status line come
                // from a single state.
                var eta = GetEta();
                GetStatusLine(out var statusLineTitle, out var statusLineValue);

                // GetTotalProgress takes TotalProgress's own lock while this one is held; the
                // finished definitions are copied to an array so the snapshot does not change with
                // the set.
                var result = new SearchStatusSnapshot
                {
                    CurrentSearchDefinition = _activeSearchDefinition,
                    CurrentSearchType = _activeSearchType,
                    CurrentProgress = _curSearch.Progress,
                    TotalProgress = GetTotalProgress(),
                    Eta = eta,
                    StatusLineTitle = statusLineTitle,
                    StatusLineValue = statusLineValue,
                    TimeElapsedCurrent = _curSearch.ElapsedTime,
                    TimeElapsedTotal = _scanStopwatch.Elapsed,
                    FinishedSearchDefinitions = _finishedSearchDefinitions.ToArray(),
                };

                var currentSearchStates = new Dictionary<SearchType, SearchStatusState>();

                // Reports the state of every type of the active definition, not only the current
                // type; each lookup must exist in the table.
                foreach (var searchType in _activeSearchDefinition.SearchTypes)
                {
                    currentSearchStates.Add(searchType, _curTotalProgress.GetSearchStatus(_activeSearchDefinition, searchType).State);
                }

                result.CurrentSearchStates = currentSearchStates;

                return result;
            }
        }
        public void Dispose()
        {
            // does nothing
        }

        private void OnSearchStart()
        {
            // Local copy for the same reason as in the ActiveSearchType setter.
            var eventHandlers = SearchStart;
            if (eventHandlers == null)
            {
                return;
            }
            eventHandlers(this, EventArgs.Empty);
        }

        private void OnSearchComplete()
        {
            // Cleared before handlers run, so a handler sees the search as stopped.
            IsSearchRunning = false;

            var eventHandlers = SearchComplete;
            if (eventHandlers == null)
            {
                return;
            }
            eventHandlers(this, EventArgs.Empty);
        }

        private void UpdateEta()
        {
            // Nothing to update when no type is active or the type has finished or been cancelled;
            // like GetEta, it reads _curSearch unchecked.
            if (_activeSearchType == SearchType.None || _curSearch.State == SearchStatusState.Completed || _curSearch.State == SearchStatusState.Cancelled)
            {
                return;
            }
            if (_progressMode == SearchStatusProgressMode.FileCount)
            {
                UpdateEtaFileCount();
            }
            else
            {
                UpdateEtaByteCount();
            }
        }

        private void UpdateEtaFileCount()
        {
            var timeSpan = DateTime.Now - _searchStartTime;
            if (_curSearch.State == SearchStatusState.Enumerating)
            {
                //not done yet, totalNumFiles is not counted yet, don't do anything
                return;
            }
            else if (_curSearch.State == SearchStatusState.Calculating)
            {
                //finished counting total, now doing actual searching
                double total_time = timeSpan.TotalSeconds;
                // In Calculating, it waits until at least 5 files are processed, then seeds the
                // speed from the time since the total arrived and switches to Searching, where
                // GetEta starts giving a time. For example, 50 files in 10 seconds seed 5 files
                // per second.
                if (_numFilesSearched < 5)
                {
                    //wait for more data to accumulate
                    return;
                }

                _curSearch.State = SearchStatusState.Searching;
                _prevNumFilesSearched = _numFilesSearched;
                _avgSpeed = _numFilesSearched / total_time;
            }
            else
            {
                //update speed as a moving average
                int numFilesSearched = _numFilesSearched - _prevNumFilesSearched;
                // In Searching, the files processed since the previous update are the new sample,
                // blended in with SF.
                _prevNumFilesSearched = _numFilesSearched;

                double speed = numFilesSearched;
                _avgSpeed = SF * speed + (1 - SF) * _avgSpeed;
            }
        }

        private void UpdateEtaByteCount()
        {
            var timeSpan = DateTime.Now - _searchStartTime;
            if (_curSearch.State == SearchStatusState.Enumerating)
            {
                // do nothing
                return;
            }
            if (_curSearch.State == SearchStatusState.Calculating)
            {
                double totalTime = timeSpan.TotalSeconds;

                // Byte mode waits 10 seconds after the total arrived instead of a minimum count,
                // then seeds the speed the same way: 100 MB in 10 seconds gives 10 MB per second.
                if (totalTime < 10)
                {
                    // wait and let more data build up
                    return;
                }

                // update to state of actual searching
                _curSearch.State = SearchStatusState.Searching;

                _prevNumBytesSearched = _numBytesSearched;
                _avgSpeed = _numBytesSearched / totalTime;
            }
            else
            {
                // Bytes processed since the previous update become the sample for the moving
                // average.
                long numBytesSearched = _numBytesSearched - _prevNumBytesSearched;
                _prevNumBytesSearched = _numBytesSearched;

                double speed = numBytesSearched;
                _avgSpeed = SF * speed + (1 - SF) * _avgSpeed;
            }
        }

        /// <summary>
        /// Update the status text
        /// <param name="title">out: displays name of this specific status line value</param>
        /// <param name="value">out: displays value of this specific status line value</param>
        /// </summary>
        private void GetStatusLine(out string title, out string value)
        {
            // While enumerating, shows text supplied by the search code or by DiscUtils reports
            // instead of counts.
            if (_curSearch.State == SearchStatusState.Enumerating)
            {
                title = _enumStatusLineTitle;
                value = _enumStatusLineValue;
                return;
            }
            if (_progressMode == SearchStatusProgressMode.FileCount)
            {
                title = EngineStrings.Files_And_Folders_Processed;
                // File mode shows processed/total, for example 250/1000.
                value = _numFilesSearched + "/" + _totalNumFiles;
            }
            else
            {
                title = "Speed:";
                // Byte mode shows the smoothed speed in MB/s to one decimal, so 5,242,880 shows as
                // 5 MB/s. Before the speed is seeded, the value 1 from ResetVars shows as 0 MB/s.
                value = Math.Round(_avgSpeed / SIZE_MB, 1) + " MB/s";
            }
        }

        private DiscUtils.Reporting.IDiscUtilsReporter CreateDiscUtilsReporter()
        {
            // Progress<T> raises ProgressChanged on the synchronization context captured here, or
            // on the thread pool when there is none.
            var reporter = new Progress<IDiscUtilsReport>();
            reporter.ProgressChanged += (_, report) =>
            {
                void actionStartedUpdateUi(ActionStartedReport report)
                {
                    UpdateStatusLineTitle(report.Report);
                }

                void actionProgressUpdateUi(ActionProgressReport report)
                {
                    UpdateStatusLineValue(report.Report);
                }

                void actionDetailUpdateUi(ActionDetailReport report)
                {
                    UpdateSearcherThreadStatus(report.Report);
                }

                // Routes each report kind to a status field: started reports set the status-line
                // title, progress reports set its value and detail reports set the searcher thread
                // status; other kinds are ignored.
                switch (report)
                {
                    case ActionStartedReport startedReport:
                        actionStartedUpdateUi(startedReport);
                        break;
                    case ActionProgressReport progressReport:
                        actionProgressUpdateUi(progressReport);
                        break;
                    case ActionDetailReport detailReport:
                        actionDetailUpdateUi(detailReport);
                        break;
                }
            };

            return new DiscUtils.Reporting.DiscUtilsReporter(reporter);
        }
    }
}
