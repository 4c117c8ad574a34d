/*
 * Collects timing for one search and writes it out as JSON. A per-evidence table of search-type
 * durations is fed by the controller's search-type change event and by decryption timings, and
 * goes to SearchTimes.json. A TopLevelMetrics tree holds total time, the search thread summary,
 * custom work and worker farms, and goes to PerformanceMetrics.json. The constructor subscribes to
 * the controller and Dispose unsubscribes. Worker and custom updates run under separate locks.
 * Worker calls act on the most recently added farm, so AppendWorkerFarm must run before them.
 */
namespace Zaldaro.Engine.Common.Search.Profiling.Performance
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using Zaldaro.Axiom.Common.Api.Sources;
    using Zaldaro.Engine.Common.Search.Sources;
    using Zaldaro.Engine.Common.Search.Legacy.Model;
    using Zaldaro.Engine.Common.SearchDefinitions;
    using Zaldaro.Engine.Common.SearchStatus;
    using Zaldaro.Engine.Profiling;
    using Zaldaro.Application.Ief.Api.Search;
    using Zaldaro.Application.Search.Locations;
    using Zaldaro.Utilities.Dictionaries;
    using Newtonsoft.Json;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Manages performance metrics for a search
    /// </summary>
    public class PerformanceMetricsManager : IPerformanceMetricsManager
    {
        #region Constants
        /// <summary>
        /// Joined with the caller's output path; File.WriteAllText replaces any file already there.
        /// </summary>
        private const string SearchTimesFileName  = "SearchTimes.json";
        private const string PerformanceMetricsFileName  = "PerformanceMetrics.json";
        /// <summary>
        /// Stored in the same outer table as evidence numbers, so decryption time appears as a
        /// sibling entry in SearchTimes.json.
        /// </summary>
        private const string DecryptionDurationKey = "DecryptionDuration";
        private const string WallClockTime = "WallClockMs";
        #endregion

        #region Fields
        /// <summary>
        /// Outer key is an evidence number or the decryption key; inner key is a search type name
        /// or WallClockMs; the value is milliseconds. No lock guards this table.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, long>> _searchDefinitionExecutionTimes;
        private readonly SearchStatusController _controller;
        /// <summary>
        /// Serializes worker farm and worker thread updates, which can come from several threads.
        /// </summary>
        private readonly object _workerMetricsLock = new object();
        private readonly object _customMetricsLock = new object();


        /// <summary>
        /// Null until the first search type change; after that it times the search type now
        /// running.
        /// </summary>
        private Stopwatch _searchTypeStopwatch;
        private readonly TopLevelMetrics _topLevelMetrics;
        private bool _isDisposed;
        #endregion

        #region Public Methods and Constructors
        /// <summary>
        /// The controller must be non-null. Subscribing here keeps this instance referenced by the
        /// controller until Dispose.
        /// </summary>
        public PerformanceMetricsManager(SearchStatusController controller)
        {
            this._topLevelMetrics = new TopLevelMetrics();
            this._searchDefinitionExecutionTimes = new Dictionary<string, Dictionary<string, long>>();
            this._controller = controller;
            this._controller.ActiveSearchTypeChanged += this.HandleSearchTypeChange;
            this._controller.SearchComplete += this.HandleSearchComplete;
        }

        public void WriteCaseSearchTimes(string outputPath)
        {
            var outputPathSearchTimesFileName = Path.Combine(outputPath, SearchTimesFileName);
            // Written compact, while the performance metrics file below is indented.
            File.WriteAllText(outputPathSearchTimesFileName, JsonConvert.SerializeObject(this._searchDefinitionExecutionTimes));
        }

        public void WritePerformanceMetrics(string outputPath)
        {
            var outputPathPerformanceMetricsFileName = Path.Combine(outputPath, PerformanceMetricsFileName);
            File.WriteAllText(outputPathPerformanceMetricsFileName, JsonConvert.SerializeObject(this._topLevelMetrics, Formatting.Indented));
        }

        public void AppendSearchThreadSummary(IExecutionStopwatch stopwatch)
        {
            // Replaces any earlier search thread summary instead of adding to it.
            _topLevelMetrics.SearchThread = new SearchThreadMetrics(stopwatch);
        }

        public void WriteDecryptingTimes(IExecutionStopwatch stopwatch)
        {
            // The first call creates the entry at zero, and each call adds its wall-clock
            // milliseconds. The cast truncates, so 1500.7 ms and then 300.2 ms give 1500 + 300 =
            // 1800.
            var decryptMetrics = _searchDefinitionExecutionTimes.GetOrAdd(
                DecryptionDurationKey,
                (s) => new Dictionary<string, long> { { WallClockTime, 0 } });
            decryptMetrics[WallClockTime] += (long)stopwatch.ElapsedWallClockTimeSpan.TotalMilliseconds;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public void AppendWorkerWork(string threadId, WorkType work, long elapsedMs)
        {
            lock (_workerMetricsLock)
            {
                // GetCurrentFarm is null before any farm exists, so this throws unless
                // AppendWorkerFarm ran first.
                var farm = _topLevelMetrics.GetCurrentFarm();
                farm.CreateWorkerThreadIfNecessary(threadId);
                farm.WorkerThreads[threadId].RecordWorkTime(work, elapsedMs);
            }
        }

        public void AppendCustomWork(string category, string name, long elapsedMs)
        {
            lock (_customMetricsLock)
            {
                // The nested tables are created on first use with a capacity of one.
                if (_topLevelMetrics.CustomWork == null)
                {
                    _topLevelMetrics.CustomWork = new Dictionary<string, IDictionary<string, long>>(1);
                }

                if (!_topLevelMetrics.CustomWork.ContainsKey(category))
                {
                    _topLevelMetrics.CustomWork[category] = new Dictionary<string, long>(1);
                }

                // The first sample for a name sets the value, and later samples add to it. For
                // example, ("IO", "read", 5) and then ("IO", "read", 7) give 12.
                if (!_topLevelMetrics.CustomWork[category].ContainsKey(name))
                {
                    _topLevelMetrics.CustomWork[category][name] = elapsedMs;
                    return;
                }

                _topLevelMetrics.CustomWork[category][name] += elapsedMs;
            }
        }

        public void AppendWorkerFarm(IEnumerable<ISearchDefinition> searchDefinitions)
        {
            lock (_workerMetricsLock)
            {
                // The new farm becomes the current one, so later worker appends are recorded
                // against it.
                _topLevelMetrics.CreateWorkerFarm(searchDefinitions);
            }
        }

        public void AppendWorkerThreadDequeue(string threadId, long elapsedMs)
        {
            lock (_workerMetricsLock)
            {
                var farm = _topLevelMetrics.GetCurrentFarm();
                farm.CreateWorkerThreadIfNecessary(threadId);
                farm.WorkerThreads[threadId].RecordDequeueTime(elapsedMs);
            }
        }

        public void AppendWorkerThreadSummary(string threadId, IExecutionStopwatch stopwatch)
        {
            lock (_workerMetricsLock)
            {
                var farm = _topLevelMetrics.GetCurrentFarm();
                farm.CreateWorkerThreadIfNecessary(threadId);
                farm.WorkerThreads[threadId].RecordExecutionTime(stopwatch);
            }
        }
        #endregion

        #region Internal and Private Methods

        /// <summary>
        /// Adds the elapsed time of the last search type to the execution times of its evidence and restarts the timer.
        /// </summary>
        /// <param name="sender">The object that raises this event.</param>
        /// <param name="e">The <see cref="SearchTypeChangedEventArgs"/> instance containing the event data.</param>
        internal void HandleSearchTypeChange(object sender, SearchTypeChangedEventArgs e)
        {
            // The first change only starts the stopwatch. Each later change credits the time since
            // the previous change to the evidence number and last type named in the event. For
            // example, if type A runs 400 ms before B starts, then [evidence][A] grows by 400.
            // Time after the final change is not recorded here.
            if (this._searchTypeStopwatch != null)
            {
                var evidenceNumber = e.EvidenceNumber;
                var lastSearchTypeName = e.LastSearchTypeName;
                var lastCompletedSearchTypeExecutionTime = this._searchTypeStopwatch.ElapsedMilliseconds;
                if (!this._searchDefinitionExecutionTimes.ContainsKey(evidenceNumber))
                {
                    this._searchDefinitionExecutionTimes.Add(evidenceNumber, new Dictionary<string, long>());
                }

                if (this._searchDefinitionExecutionTimes[evidenceNumber].ContainsKey(lastSearchTypeName))
                {
                    this._searchDefinitionExecutionTimes[evidenceNumber][lastSearchTypeName] += lastCompletedSearchTypeExecutionTime;
                }
                else
                {
                    this._searchDefinitionExecutionTimes[evidenceNumber].Add(lastSearchTypeName, lastCompletedSearchTypeExecutionTime);
                }
            }

            // A fresh stopwatch starts for the search type that just began.
            this._searchTypeStopwatch = Stopwatch.StartNew();
        }

        /// <summary>
        /// Records the total search time upon search completion.
        /// </summary>
        /// <param name="sender">The object that raises this event.</param>
        /// <param name="e">The event arguments.</param>
        internal void HandleSearchComplete(object sender, EventArgs e)
        {
            // The same elapsed time from the controller is stored both as a TimeSpan and as
            // milliseconds.
            _topLevelMetrics.TotalSearchTime     = this._controller.ElapsedTime;
            _topLevelMetrics.TotalSearchTimeMs = this._controller.ElapsedTime.TotalMilliseconds;
        }

        /// <summary>
        /// Dispose the resources used to keep track of search status.
        /// </summary>
        /// <param name="disposing">True, if Dispose. False, if called by the finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing. With disposing false the handlers stay attached, but the
            // instance is still marked disposed.
            if (this._isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this._controller.ActiveSearchTypeChanged -= this.HandleSearchTypeChange;
                this._controller.SearchComplete -= this.HandleSearchComplete;
            }

            this._isDisposed = true;
        }

        #endregion
    }

    /// <summary>
    /// Serialized as the root of PerformanceMetrics.json; farms are listed in the order they were
    /// created.
    /// </summary>
    class TopLevelMetrics
    {
        public TimeSpan TotalSearchTime { get; set; }
        public double TotalSearchTimeMs { get; set; }
        public SearchThreadMetrics SearchThread { get; set; }
        public IDictionary<string, IDictionary<string, long>> CustomWork { get; set; }

        public IEnumerable<WorkerFarmMetrics> WorkerFarms => this._workerFarms;

        internal WorkerFarmMetrics GetCurrentFarm()
        {
            var farmCount = this._workerFarms.Count;
            // The current farm is the last one added, or null when none exists.
            return farmCount == 0 ? null : this._workerFarms[farmCount - 1];
        }

        internal void CreateWorkerFarm(IEnumerable<ISearchDefinition> searchDefinitions)
        {
            var farm = new WorkerFarmMetrics();
            // Each definition's LocationInfo must be an IRootSourceLocationInfo or the cast
            // throws; only the friendly names are kept.
            farm.SearchDefinitions.AddRange(searchDefinitions.Select(x => ((IRootSourceLocationInfo)x.LocationInfo).FriendlyName));
            this._workerFarms.Add(farm);
        }

        /// <summary>
        /// Newtonsoft serializes the public WorkerFarms property, not this private field.
        /// </summary>
        readonly List<WorkerFarmMetrics> _workerFarms = new List<WorkerFarmMetrics>();
    }
}
