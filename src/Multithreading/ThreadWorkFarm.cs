/*
 * Runs a pool of worker threads that all take IWorkItem objects from one shared queue, and
 * replaces workers that stay on one item too long. The constructor works out the worker count and
 * routes every hit the artifact engine publishes to the case writer. It then sets an optional RAM
 * throttling limit from a feature flag, builds the workers, reads the timeout and starts the
 * workers and a monitor thread. DetectTimeouts times out and replaces slow workers. When every
 * worker is Dead or Timeout, WorkerThread_Died stops the farm and raises FarmOffline. Stop sets
 * _stopped, stops the queue and each worker, and wakes the monitor so it exits.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Zaldaro.Analytics;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Contracts;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Search.Profiling.Performance;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Profiling;
using Zaldaro.Features;
using Zaldaro.Logging;
using Microsoft.VisualBasic.Devices;

namespace Zaldaro.Engine.Common.Multithreading
{
    public class ThreadWorkFarm : IThreadWorkFarm, IDisposable
    {
        /// <summary>
        /// Default worker timeout in minutes. It is used when the config file is absent, has no
        /// matching key, or holds a rejected value; SetThreadTimeout turns it into
        /// ThreadTimeoutInterval.
        /// </summary>
        private const int THREAD_TIMEOUT = 45;
        /// <summary>
        /// Milliseconds between staggered thread wake-ups, and that Stop waits for the timeout
        /// monitor to exit before moving on.
        /// </summary>
        private const int THREAD_STAGGER_SIZE = 5000;
        /// <summary>
        /// Default milliseconds between DetectTimeouts scans, used by the shorter constructor; the
        /// longer constructor accepts another interval.
        /// </summary>
        private const int TIMEOUT_CHECK_INTERVAL = 60000;
        /// <summary>
        /// Matched exactly and case-sensitively against the text before the first '=' on a trimmed
        /// config line, so "data_processor_timeout = 90" does not match because of the space.
        /// </summary>
        private const string TIMEOUT_CONFIG_KEY = "data_processor_timeout";
        /// <summary>
        /// Serialises WorkerThread_Died so that only one dying worker at a time can run the
        /// all-dead check and stop the farm.
        /// </summary>
        private readonly object _threadFarmLock = new object();
        /// <summary>
        /// DetectTimeouts holds this lock for a whole scan, and AreAllWorkerThreadsDeadOrTimedOut
        /// takes it too, so the all-dead check cannot run between a worker being timed out and its
        /// replacement being added.
        /// </summary>
        private readonly object _threadTimeoutOrDeadLock = new object();

        /// <summary>
        /// Shared by every worker, including replacements. It is created with five times the worker
        /// count, so 8 workers give 40.
        /// </summary>
        private readonly ItemQueue<IWorkItem> _workQueue;
        /// <summary>
        /// Stays unsignalled until Stop sets it. Setting it ends the monitor's wait between scans
        /// early, so the monitor sees _stopped and exits.
        /// </summary>
        private readonly ManualResetEvent _timeoutTrigger;

        /// <summary>
        /// Holds every worker ever created; timed-out workers stay in the bag beside their
        /// replacements, so status checks over the bag still see their Timeout entries. A
        /// ConcurrentBag lets the monitor add workers while other threads enumerate it.
        /// </summary>
        protected ConcurrentBag<WorkerThread> _workerThreads;

        private readonly IArtifactEngine _artifactEngine;
        private readonly Thread _timeoutThread;
        private readonly IWorkFarmPerformanceMetrics _performanceMetrics;
        private readonly IWorkerThreadMetrics _workerThreadMetrics;
        private readonly ITimeoutHelper _timeoutHelper;
        private readonly IExecutionStopwatchFactory _stopwatchFactory;
        private readonly int _threadTimeoutCheckInterval;
        private readonly IPlatformTranslator _platformTranslator;
        private readonly ISourceProblemReporter _sourceProblemReporter;
        /// <summary>
        /// Available-RAM threshold in bytes. Workers other than thread 0 sleep instead of dequeuing
        /// while free memory is below it. At zero it never triggers.
        /// </summary>
        private readonly ulong _ramThrottlingLimit;
        /// <summary>
        /// A single scheduler, shared with every worker and replacement, hands out the sleep times
        /// used when memory runs low. It is built from THREAD_STAGGER_SIZE.
        /// </summary>
        private readonly ThreadWaitScheduler _threadWaitScheduler;
        /// <summary>
        /// Feature flag that turns memory throttling on; its optional "threshold" configuration
        /// entry sets the limit.
        /// </summary>
        private static readonly Guid THROTTLING_FF = Guid.Parse("E082342D-F816-4531-832E-6EC7F00BFC02");

        /// <summary>
        /// Set by Stop and cleared by StartThreads. DetectTimeouts loops until it is true, and
        /// WorkerThread_Died uses it to avoid stopping the farm a second time.
        /// </summary>
        private bool _stopped;

        /// <summary>
        /// Same as the other constructor, with TIMEOUT_CHECK_INTERVAL as the monitor's scan period.
        /// </summary>
        public ThreadWorkFarm(IFeatureManager featureManager, ConcurrentQueue<ReturnQueueWorkItem> returnQueue, int preferredNumberOfThreads, IArtifactEngine artifactEngine, ICaseWriter caseWriter, IEnumerable<ISearchDefinition> searchDefinitions, IWorkFarmPerformanceMetrics performanceMetrics, IWorkerThreadMetrics workerThreadMetrics, ITimeoutHelper timeoutHelper, IExecutionStopwatchFactory stopwatchFactory, IPlatformTranslator platformTranslator, ISourceProblemReporter sourceProblemReporter)
            : this(featureManager, returnQueue, preferredNumberOfThreads, artifactEngine, caseWriter, searchDefinitions, performanceMetrics, workerThreadMetrics, timeoutHelper, stopwatchFactory, TIMEOUT_CHECK_INTERVAL, platformTranslator, sourceProblemReporter)
        {
        }

        /// <summary>
        /// Builds, wires and starts the whole farm; when it returns, every worker and the monitor
        /// thread have been started.
        /// </summary>
        public ThreadWorkFarm(IFeatureManager featureManager, ConcurrentQueue<ReturnQueueWorkItem> returnQueue, int preferredNumberOfThreads, IArtifactEngine artifactEngine, ICaseWriter caseWriter, IEnumerable<ISearchDefinition> searchDefinitions, IWorkFarmPerformanceMetrics performanceMetrics, IWorkerThreadMetrics workerThreadMetrics, ITimeoutHelper timeoutHelper, IExecutionStopwatchFactory stopwatchFactory,
            int threadTimeoutCheckInterval, IPlatformTranslator platformTranslator, ISourceProblemReporter sourceProblemReporter)
        {
            Contract.RequireNotNull(stopwatchFactory, nameof(stopwatchFactory));
            Contract.RequireNotNull(timeoutHelper, nameof(timeoutHelper));
            Contract.RequireNotNull(featureManager, nameof(featureManager));

            // The actual count comes from EngineThreadCalculator and can differ from
            // preferredNumberOfThreads; workers, queue size and the exit checks all use this
            // value.
            NumberOfWorkers = EngineThreadCalculator.CalculateNumThreads(preferredNumberOfThreads);
            Logger.Info("Spawning " + NumberOfWorkers + " worker threads");

            _artifactEngine = artifactEngine;
            CaseWriter = caseWriter;
            // The handler runs on whichever thread raises PublishHit and writes the hit through
            // the case writer's ArtifactWriter.
            _artifactEngine.PublishHit += (sender, args) => { CaseWriter.ArtifactWriter.WriteHit(sender as Zaldaro.Artifacts.Api.IArtifact, args); };

            _performanceMetrics = performanceMetrics;
            _workerThreadMetrics = workerThreadMetrics;
            _stopwatchFactory = stopwatchFactory;
            _threadTimeoutCheckInterval = threadTimeoutCheckInterval;
            _timeoutHelper = timeoutHelper;
            _sourceProblemReporter = sourceProblemReporter;

            // Metrics are optional; a null performanceMetrics is also passed to the workers, which
            // then create no execution stopwatch.
            if (_performanceMetrics != null)
            {
                _performanceMetrics.AppendWorkerFarm(searchDefinitions);
            }

            _workQueue = new ItemQueue<IWorkItem>("Work Queue", NumberOfWorkers * 5);
            ReturnQueue = returnQueue;
            // A null returnQueue is replaced by a new empty queue, so ReturnQueue is never null.
            if (ReturnQueue == null)
            {
                ReturnQueue = new ConcurrentQueue<ReturnQueueWorkItem>();
            }
            // Throttling stays off unless the feature flag below is enabled.
            _ramThrottlingLimit = 0;
            _threadWaitScheduler = new ThreadWaitScheduler(THREAD_STAGGER_SIZE);

            var computerInfo = new ComputerInfo();

            if (featureManager[THROTTLING_FF]?.Enabled == true)
            {
                // If the flag has no threshold entry, the else branch uses 10% of total physical
                // RAM.
                if (featureManager[THROTTLING_FF].Configuration.TryGetValue("threshold", out string threshold))
                {
                    // The threshold is a fraction of total physical memory, parsed with the
                    // invariant culture; a null value counts as 0. For example, "0.25" on 16 GiB
                    // gives a 4 GiB limit. Values outside [0, 1) leave throttling off, and a
                    // non-numeric string makes float.Parse throw out of the constructor.
                    var desiredPercentage = float.Parse(threshold ?? "0", CultureInfo.InvariantCulture);
                    if (desiredPercentage >= 0 && desiredPercentage < 1)
                    {
                        _ramThrottlingLimit = (ulong)(desiredPercentage * computerInfo.TotalPhysicalMemory);
                        Logger.Info($"Memory throttling threshold set to {desiredPercentage*100}%.");
                    } else
                    {
                        Logger.Warn("Memory throttling threshold must be between 0 and 1. Memory throttling turned off.");
                    }
                } else
                {
                    // default to 10%
                    _ramThrottlingLimit = (ulong)(0.1 * computerInfo.TotalPhysicalMemory);
                    Logger.Info($"Memory throttling threshold defaulting to 10% ({_ramThrottlingLimit} bytes).");
                }
                Logger.Info($"Current memory usage is {computerInfo.AvailablePhysicalMemory} bytes.");
            }


            _workerThreads = new ConcurrentBag<WorkerThread>();

            // Workers get ids 0 to NumberOfWorkers-1; id 0 is the one worker exempt from memory
            // throttling.
            for (var threadNo = 0; threadNo < NumberOfWorkers; threadNo++)
            {
                var workerThread = new WorkerThread(
                    threadNo,
                    _workQueue,
                    _artifactEngine,
                    CaseWriter,
                    _performanceMetrics,
                    _workerThreadMetrics,
                    stopwatchFactory,
                    platformTranslator,
                    sourceProblemReporter,
                    _ramThrottlingLimit,
                    _threadWaitScheduler
                    );
                // Each worker reports an abort or an unhandled exception through ThreadDied, which
                // can take the whole farm offline.
                workerThread.ThreadDied += WorkerThread_Died;
                _workerThreads.Add(workerThread);
            }

            // Only created here; StartThreads starts it after the workers.
            _timeoutThread = new Thread(DetectTimeouts) { Name = "Thread Timeout Monitor" };

            _timeoutTrigger = new ManualResetEvent(false);

            // Must run before StartThreads, because the monitor begins comparing run times against
            // ThreadTimeoutInterval as soon as it starts.
            SetThreadTimeout();
            StartThreads();
            _platformTranslator = platformTranslator;
        }

        /// <summary>
        /// Calls Dispose(false), which does nothing, so the threads are only stopped by an explicit
        /// Dispose or Stop.
        /// </summary>
        ~ThreadWorkFarm()
        {
            Dispose(false);
        }

        public event EventHandler FarmOffline;

        public int NumberOfWorkers { get; private set; }

        public ConcurrentQueue<ReturnQueueWorkItem> ReturnQueue { get; }

        public ICaseWriter CaseWriter { get; }

        internal TimeSpan ThreadTimeoutInterval { get; private set; }

        /// <summary>
        /// Single-stage cleanup implementation of <see cref="IDisposable"/>.
        /// </summary>
        public void Dispose()
        {
            // Stops the farm if Stop has not already set NumberOfWorkers to 0.
            Dispose(true);
        }

        // Block while the threads are still doing work
        public void WaitForWorkerThreads()
        {
            var threadTimeoutCount = 0;
            // Polls every 100 ms. It returns once every worker is Dead, Timeout or Stopped, or
            // once the queue is empty and the waiting threads plus the Stopped or Dead workers
            // reach NumberOfWorkers. For example, with 4 workers, an empty queue, 3 waiting and 1
            // Stopped, 3+1=4 ends the wait. The count starts at 0, so the first check uses only
            // the waiting threads.
            while (!AreAllWorkerThreadsDoneProcessing() && (_workQueue.Count > 0 || (_workQueue.NumWaitingThreads + threadTimeoutCount) < NumberOfWorkers))
            {
                Thread.Sleep(100);
                // need to fudge the number of worker threads to handle threads that have timeout but are not explicitly dead yet
                threadTimeoutCount = _workerThreads.Count(worker => worker.ThreadStatus == WorkerThread.Status.Stopped
                                                                    || worker.ThreadStatus == WorkerThread.Status.Dead);
            }
        }

        /// <summary>
        /// Order matters. _stopped is set first so the monitor and WorkerThread_Died see it; then
        /// the queue is stopped, then each worker, then the monitor is woken and joined. Worker
        /// Stop only asks the thread to leave its loop and does not wait for it.
        /// </summary>
        public virtual void Stop()
        {
            _stopped = true;
            _workQueue.Stop();
            if (_workerThreads != null)
            {
                foreach (var wt in _workerThreads)
                {
                    wt.Stop();
                }
            }
            _timeoutTrigger.Set();
            _timeoutThread.Join(THREAD_STAGGER_SIZE);
            // Zero workers makes a later Dispose skip Stop. It also changes what DidAllWorkersExit
            // compares NumberOfWorkers against.
            NumberOfWorkers = 0;
        }

        /// <summary>
        /// Hands the item to the shared queue, where any idle worker dequeues it. AddWork and
        /// AddWorkNonBlocking differ only in which ItemQueue enqueue method they call.
        /// </summary>
        public void AddWork(IWorkItem item)
        {
            _workQueue.Enqueue(item);
        }

        public void AddWorkNonBlocking(IWorkItem item)
        {
            _workQueue.EnqueueNonBlocking(item);
        }

        public IWorkItem Peek()
        {
            return _workQueue.Peek();
        }

        /// <summary>
        /// After a cancellation, exit means every worker is Dead, Timeout or Stopped. Otherwise it
        /// means the number of threads the queue reports as waiting equals NumberOfWorkers.
        /// </summary>
        public bool DidAllWorkersExit(bool searchCancelled)
        {
            if (searchCancelled)
            {
                return AreAllWorkerThreadsDoneProcessing();
            }
            return _workQueue.NumWaitingThreads == NumberOfWorkers;
        }

        /// <summary>
        /// Dispose-pattern method.
        /// </summary>
        /// <param name="disposing">true if this is an explicit disposal, false otherwise.</param>
        private void Dispose(bool disposing)
        {
            // Only explicit disposal of a farm that still has workers calls Stop; the finalizer
            // path does nothing.
            if (disposing && NumberOfWorkers > 0)
            {
                Stop();
            }
        }

        /// <summary>
        /// Reads the timeout in minutes from a config file next to the entry assembly. Each
        /// matching line overwrites the value, so the last line wins, and a rejected line resets it
        /// to 45. The finally block sets ThreadTimeoutInterval even on an early return or an
        /// exception. For example, "data_processor_timeout=90" gives 90 minutes.
        /// </summary>
        private void SetThreadTimeout()
        {
            var actualTimeoutSetting = (double) THREAD_TIMEOUT;
            try
            {
                // If GetEntryAssembly returns null, reading Location throws. The catch below
                // handles that and the default is kept.
                var executableLocation = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                executableLocation = Path.Combine(executableLocation, "IEFConfig.txt");
                if (!File.Exists(executableLocation))
                {
                    return;
                }

                Logger.Debug("Reading in IEF config file from '" + executableLocation + "'.");
                using (var configFile = new StreamReader(executableLocation))
                {
                    var currentLine = string.Empty;
                    while ((currentLine = configFile.ReadLine()) != null)
                    {
                        currentLine = currentLine.Trim();
                        var splitIndex = currentLine.IndexOf("=", StringComparison.OrdinalIgnoreCase);
                        if (splitIndex == -1)
                        {
                            continue;
                        }
                        var key = currentLine.Substring(0, splitIndex);
                        if (key != TIMEOUT_CONFIG_KEY)
                        {
                            continue;
                        }
                        var valueString = currentLine.Substring(splitIndex + 1);
                        // Rejects non-numbers, zero, negatives and values too large for
                        // TimeSpan.FromMinutes. A failed TryParse writes 0 into
                        // actualTimeoutSetting, which is why the default is assigned again below.
                        if (
                            !double.TryParse(valueString, NumberStyles.Number, CultureInfo.InvariantCulture,
                                out actualTimeoutSetting) || actualTimeoutSetting <= 0 || actualTimeoutSetting > TimeSpan.MaxValue.TotalMinutes)
                        {
                            Logger.Warn("'" + valueString + "' could not be parsed into a valid value for thread timeouts in minutes.");
                            actualTimeoutSetting = THREAD_TIMEOUT;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any read failure keeps the value held so far: the default, or the last line
                // accepted before the failure.
                Logger.Warn("Unable to read timeout value from the config file.", exception);
            }
            finally
            {
                Logger.Info("Setting data processor timeout to " + actualTimeoutSetting + " minutes.");
                ThreadTimeoutInterval = TimeSpan.FromMinutes(actualTimeoutSetting);
            }
        }

        /// <summary>
        /// Stopped does not count here, unlike in AreAllWorkerThreadsDoneProcessing, so workers
        /// that left their loop normally do not make the farm go offline. Old Timeout entries in
        /// the bag do count.
        /// </summary>
        private bool AreAllWorkerThreadsDeadOrTimedOut()
        {
            lock (_threadTimeoutOrDeadLock)
            {
                return _workerThreads.All(currentWorkerThread => currentWorkerThread.ThreadStatus == WorkerThread.Status.Dead || currentWorkerThread.ThreadStatus == WorkerThread.Status.Timeout);
            }
        }

        /// <summary>
        /// Runs without a lock and counts Stopped as finished. WaitForWorkerThreads and
        /// DidAllWorkersExit use it.
        /// </summary>
        private bool AreAllWorkerThreadsDoneProcessing()
        {
            return _workerThreads.All(currentWorkerThread => currentWorkerThread.ThreadStatus == WorkerThread.Status.Dead
                                                                        || currentWorkerThread.ThreadStatus == WorkerThread.Status.Timeout
                                                                        || currentWorkerThread.ThreadStatus == WorkerThread.Status.Stopped);
        }

        /// <summary>
        /// Clears _stopped before starting anything so the monitor loop runs. The workers start
        /// before the monitor.
        /// </summary>
        private void StartThreads()
        {
            _stopped = false;
            foreach (var t in _workerThreads)
            {
                t.Start();
            }

            _timeoutThread.Start();
        }

        /// <summary>
        /// Monitor loop. Each pass, under the lock, it times out every Searching worker whose time
        /// on its current item exceeds ThreadTimeoutInterval, then starts a replacement for each.
        /// For example, with the default 45 minutes, a worker on one item for 46 minutes with no
        /// timer reset is timed out. Between passes it waits _threadTimeoutCheckInterval ms, or
        /// less if Stop signals the trigger.
        /// </summary>
        private void DetectTimeouts()
        {
            while (!_stopped)
            {
                lock (_threadTimeoutOrDeadLock)
                {
                    // collect the timed out threads first because replacements are added to _workerThreads below
                    var currentThreads = new List<WorkerThread>();
                    foreach (var wt in _workerThreads)
                    {
                        if (wt.ThreadStatus == WorkerThread.Status.Searching && wt.WorkItemRunTime > ThreadTimeoutInterval)
                        {
                            _timeoutHelper.ReportTimeout(wt);
                            // Waits up to 10 seconds per thread for it to exit while the lock is
                            // held, then aborts a thread that has not.
                            wt.Timeout();
                            currentThreads.Add(wt);
                        }
                    }
                    foreach (var wt in currentThreads)
                    {
                        // The replacement reuses the old ThreadId, so search-status updates go to
                        // the same slot and id 0 stays exempt from throttling. The old worker
                        // stays in the bag with status Timeout.
                        var newWorkerThread = new WorkerThread(wt.ThreadId, _workQueue, _artifactEngine, CaseWriter, _performanceMetrics, _workerThreadMetrics, _stopwatchFactory, _platformTranslator, _sourceProblemReporter, _ramThrottlingLimit, _threadWaitScheduler);
                        newWorkerThread.ThreadDied += WorkerThread_Died;
                        _workerThreads.Add(newWorkerThread);
                        newWorkerThread.Start();
                    }
                }
                _timeoutTrigger.WaitOne(_threadTimeoutCheckInterval);
            }
        }

        /// <summary>
        /// Raise the <see cref="FarmOffline"/> event
        /// </summary>
        private void OnFarmOffline()
        {
            FarmOffline?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs on the dying worker's own thread. The farm is stopped and FarmOffline raised only
        /// when no worker is left running and the farm was not already stopped.
        /// </summary>
        private void WorkerThread_Died(object sender, EventArgs e)
        {
            lock (_threadFarmLock)
            {
                if (AreAllWorkerThreadsDeadOrTimedOut() && !_stopped)
                {
                    Stop();
                    OnFarmOffline();
                }
            }
        }
    }

    internal class ThreadWorkFarmTypeQueryEventArgs : EventArgs
    {
        internal Type Type { get; set; }
    }
}
