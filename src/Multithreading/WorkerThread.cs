/*
 * Wraps one thread that loops taking work items from the farm's shared queue and running them,
 * keeping a status the farm polls. Each turn waits on the pause event and may sleep when free RAM
 * is low; it then dequeues and runs the item. The run-time stopwatch restarts at each item, at
 * each NewItemStarted, and at each hit or timeout-reset event for this managed thread. Stop ends
 * the loop with status Stopped. An abort or unhandled exception ends it as Dead and raises
 * ThreadDied.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Profiling;
using Zaldaro.Logging;
using Zaldaro.Model.Case.Errors;
using Microsoft.VisualBasic.Devices;

namespace Zaldaro.Engine.Common.Multithreading
{
    public class WorkerThread : IWorkerThread
    {
        /// <remarks>
        /// All threaded access to this object must be done using the _lock object.
        /// </remarks>
        private readonly Thread _thread;
        private readonly int _threadId;
        private readonly ItemQueue<IWorkItem> _workQueue;
        private readonly SearchStatusController _searchStatus;
        private readonly ManualResetEvent _pauseTrigger;
        private readonly IArtifactEngine _artifactEngine;
        private readonly ICaseWriter _caseWriter;
        private readonly IExecutionStopwatchFactory _stopwatchFactory;
        private readonly IExecutionStopwatch _threadRuntimeStopwatch;
        private readonly IPerformanceMetrics _performanceMetrics;
        private readonly IWorkerThreadMetrics _workerThreadMetrics;
        private readonly IExecutionStopwatch _executionStopWatch;
        private readonly IWorkerInformation _workerInformation;
        private readonly IPlatformTranslator _platformTranslator;
        private readonly ISourceProblemReporter _sourceProblemReporter;
        /// <summary>
        /// Compared with AvailablePhysicalMemory in bytes; a limit of 0 never triggers.
        /// </summary>
        private readonly double _ramThrottlingLimit;
        private readonly ThreadWaitScheduler _threadWaitScheduler;

        /// <summary>
        /// Volatile so the loop sees Stop's write without taking _lock.
        /// </summary>
        private volatile bool _continue = true;
        private readonly object _lock = new object();

        // Backing for ThreadStatus property. Can only be accessed in a locked section
        private WorkerThread.Status _threadStatus;

        /// <summary>
        /// The thread is created but not started, and the pause event starts signalled. The
        /// run-time stopwatch starts at once, so WorkItemRunTime counts from construction until the
        /// first ResetTimer.
        /// </summary>
        internal WorkerThread(int threadNo, ItemQueue<IWorkItem> workQueue, IArtifactEngine artifactEngine, ICaseWriter caseWriter, IPerformanceMetrics performanceMetrics, IWorkerThreadMetrics workerThreadMetrics, IExecutionStopwatchFactory stopwatchFactory, IPlatformTranslator platformTranslator, ISourceProblemReporter sourceProblemReporter, double ramThrottlingLimit, ThreadWaitScheduler threadWaitScheduler)
        {
            _pauseTrigger = new ManualResetEvent(true);
            _caseWriter = caseWriter;
            _workQueue = workQueue;
            _artifactEngine = artifactEngine;
            _threadId = threadNo;
            // The factory gives the thread the invariant culture and the name "Worker Thread N".
            var threadFactory = new WorkerThreadFactory();
            _thread = threadFactory.CreateThread(DoWork, "Worker Thread " + threadNo);
            _threadStatus = Status.Waiting;

            _performanceMetrics = performanceMetrics;
            _workerThreadMetrics = workerThreadMetrics;
            _stopwatchFactory = stopwatchFactory;
            _ramThrottlingLimit = ramThrottlingLimit;
            _searchStatus = SearchStatusController.Instance;

            _threadRuntimeStopwatch = _stopwatchFactory.Create();
            _threadRuntimeStopwatch.Start();

            _workerInformation = new WorkerInformation();

            if (_performanceMetrics != null)
            {
                _executionStopWatch = _stopwatchFactory.Create();
            }
            // The engine passes a managed thread id; only the worker whose thread has that id
            // restarts its timer.
            _artifactEngine.ResetArtifactTimeout += ResetThreadTimeout;

            _platformTranslator = platformTranslator;
            _sourceProblemReporter = sourceProblemReporter;
            _threadWaitScheduler = threadWaitScheduler;
        }

        /// <summary>
        /// Raised on the worker's own thread, from the catch blocks in DoWork.
        /// </summary>
        internal event EventHandler ThreadDied;

        public int ThreadId => _threadId;

        /// <summary>
        /// Searching while an item runs, Waiting between items, Paused after Pause or a memory
        /// sleep, Timeout after Timeout, Dead after an abort or exception escapes the loop, Stopped
        /// after the loop ends normally.
        /// </summary>
        internal enum Status
        {
            Searching,
            Waiting,
            Timeout,
            Paused,
            Dead,
            Stopped
        }

        public ISource CurrentSource { get; private set; }
        public string CurrentWorkItemDescription { get; private set; }

        public Thread NativeThread => _thread;
        public IWorkerInformation WorkerInformation => _workerInformation;

        internal Status ThreadStatus
        {
            get
            {
                lock (_lock)
                    return _threadStatus;
            }
        }

        /// <summary>
        /// Wall-clock time since the last ResetTimer or since construction; DetectTimeouts checks
        /// it only for Searching workers.
        /// </summary>
        internal TimeSpan WorkItemRunTime => _threadRuntimeStopwatch.ElapsedWallClockTimeSpan;

        /// <summary>
        /// Can succeed only once per object, because a Thread cannot be restarted; DetectTimeouts
        /// creates a new WorkerThread for each replacement. It also signals the pause event, so a
        /// worker paused before starting still runs.
        /// </summary>
        internal void Start()
        {
            lock (_lock)
            {
                _thread.Start();
                _pauseTrigger.Set();
                _threadStatus = Status.Waiting;
            }
        }

        internal void Resume()
        {
            lock (_lock)
            {
                _pauseTrigger.Set();
                _threadStatus = Status.Waiting;
            }
        }

        /// <summary>
        /// Only clears the flag and releases the pause event. A thread blocked in Dequeue or inside
        /// an item keeps going until that call returns, and the status becomes Stopped only when
        /// the loop ends.
        /// </summary>
        internal void Stop()
        {
            lock (_lock)
            {
                _continue = false;
                _pauseTrigger.Set();
            }
        }

        /// <summary>
        /// Ignored after Stop, so a stopped worker is never left blocked on the event. The loop
        /// sees the pause on its next turn, and items that receive _pauseTrigger can wait on it
        /// too.
        /// </summary>
        internal void Pause()
        {
            lock (_lock)
            {
                if (_continue)
                {
                    _pauseTrigger.Reset();
                    _threadStatus = Status.Paused;
                }
            }
        }

        /// <summary>
        /// Called on the monitor thread. It waits up to 10 seconds, without holding _lock, for the
        /// thread to exit, and aborts it if it has not.
        /// </summary>
        internal void Timeout()
        {
            // Stopping first lets a worker whose item finishes within the 10 s join leave its loop
            // normally instead of being aborted.
            Stop();
            if (!_thread.Join(10000))
            {
                _thread.Abort();
            }
            lock (_lock)
            {
                // Set after the join or abort, so it overwrites the Stopped or Dead status the
                // thread wrote on its way out.
                _threadStatus = Status.Timeout;
            }
            _searchStatus.HadThreadTimeout = true;
        }

        /// <summary>
        /// Puts the writer's case info and scan into SearchInfo and subscribes ResetTimer before
        /// running the item. Other exceptions are reported against the current source as
        /// GenericFailure, and the loop goes on. A caught ThreadAbortException is raised again at
        /// the end of its catch, so it reaches DoWork's handler.
        /// </summary>
        internal void ProcessWorkItem(IWorkItem workItem, ICaseWriter caseWriter, IArtifactEngine engine)
        {
            if (workItem != null)
            {
                CurrentSource = workItem.SearchInfo.CurrentSource;
                CurrentWorkItemDescription = workItem.Description;
                workItem.SearchInfo.CaseInfo = caseWriter.CaseInfo;
                workItem.SearchInfo.Scan = caseWriter.Scan;
                workItem.NewItemStarted += ResetTimer;
                lock (_lock)
                {
                    _threadStatus = Status.Searching;
                    _workerInformation.ClearLog();
                    _searchStatus.UpdateThreadWorkItem(_threadId, workItem.Description);
                }
                try
                {
                    workItem.DoWork(
                        engine,
                        _workerInformation,
                        _performanceMetrics,
                        _platformTranslator,
                        _pauseTrigger,
                        UpdateSearchStatus
                    );
                    workItem.NewItemStarted -= ResetTimer;
                }
                catch (ThreadAbortException abortEx)
                {
                    Logger.Debug("Exception caught while a worker thread was working on an individual work item (" + CurrentSource.FriendlyValue, abortEx);
                }
                catch (Exception e)
                {
                    _sourceProblemReporter.Report(CurrentSource, ErrorReasonRegistry.GenericFailure, e);
                    Logger.Debug("Exception caught while a worker thread was working on an individual work item (" + CurrentSource.FriendlyValue, e);
                }
            }
            else if (_continue)
            {
                // A null item is logged only while the worker is still meant to run.
                Logger.Debug("Null work item");
            }
        }

        /// <summary>
        /// Given to the item as its description callback, so the worker's description and the
        /// search status stay in step.
        /// </summary>
        private void UpdateSearchStatus(string description)
        {
            CurrentWorkItemDescription = description;
            _searchStatus.UpdateThreadWorkItem(_threadId, description);
        }

        private void ResetTimer()
        {
            _threadRuntimeStopwatch.Restart();
        }

        /// <summary>
        /// Thread body. It runs until Stop clears _continue or an exception escapes, and records
        /// per-thread metrics at the end either way.
        /// </summary>
        private void DoWork()
        {
            var threadName = Thread.CurrentThread.Name;
            _executionStopWatch?.Start();
            var computerInfo = new ComputerInfo();

            try
            {
                // Resets the timer when the case writer reports a hit written on this worker's
                // thread.
                _caseWriter.ArtifactWriter.HitWritten += ResetThreadTimeout;
                while (_continue)
                {
                    // Blocks while the worker is paused; Stop and Resume set the event again.
                    _pauseTrigger.WaitOne();
                    lock (_lock)
                    {
                        _threadStatus = Status.Waiting;
                    }
                    // do not wait on the first thread but for any other thread
                    if (_threadId != 0) {
                        // Only when free RAM is below the limit and the queue still holds work.
                        // For example, with a 1.6 GB limit (10% of 16 GB), 1.2 GB free and 3
                        // queued items, the worker sleeps for the scheduler's time and then starts
                        // the loop over.
                        var ramAvailable = computerInfo.AvailablePhysicalMemory;
                        if (ramAvailable < _ramThrottlingLimit && _workQueue.Count > 0)
                        {
                            var waitTime = _threadWaitScheduler.Get();
                            var waitTimeSeconds = waitTime / 1000;
                            // Converts bytes to MB using 2^20 bytes per MB.
                            var availableRamMb = (int) (ramAvailable / Math.Pow(2, 20));
                            Logger.Warn(string.Format("Insufficient memory ({0}MB left). Sleeping {1} for {2} seconds and then trying again.", availableRamMb, threadName, waitTimeSeconds));
                            lock (_lock)
                            {
                                _threadStatus = Status.Paused;
                                _searchStatus.UpdateThreadWorkItem(_threadId, string.Format("Memory limit reached, pausing for {0} seconds.", waitTimeSeconds));
                            }
                            Thread.Sleep(waitTime);
                            lock (_lock)
                            {
                                _threadStatus = Status.Waiting;
                                _searchStatus.UpdateThreadWorkItem(_threadId, "Waiting for data");
                                // Skips the dequeue so the pause event and memory are checked
                                // again before any work is taken.
                                continue;
                            }
                        }

                    }

                    // Measures how long the worker waited for an item; the time is reported per
                    // thread to the worker metrics.
                    var dequeueStopWatch = System.Diagnostics.Stopwatch.StartNew();
                    var item = _workQueue.Dequeue();
                    dequeueStopWatch.Stop();
                    if (item != null)
                    {
                        // Restarting here means the timeout measures only this item, not the wait
                        // before it.
                        ResetTimer();
                        ProcessWorkItem(item, _caseWriter, _artifactEngine);
                        _searchStatus.UpdateThreadWorkItem(_threadId, "Waiting for data");
                        _workerThreadMetrics?.AppendWorkerThreadDequeue(threadName, dequeueStopWatch.ElapsedMilliseconds);
                    }
                }

                // Reached only after the loop ends because _continue is false.
                lock (_lock)
                {
                    _threadStatus = Status.Stopped;
                }
                Logger.Info(threadName + " has been stopped.");

            }
            catch (ThreadAbortException e)
            {
                _threadStatus = Status.Dead;
                Logger.Error(Thread.CurrentThread.Name + " was aborted: ", e);
                OnThreadDied();
                // Cancels the pending abort so the thread reaches the metrics lines below instead
                // of ending here.
                Thread.ResetAbort();
            }
            catch (Exception e)
            {
                // Any other exception escaping the loop, for example from Dequeue or the pause
                // wait, ends the worker for good.
                _threadStatus = Status.Dead;
                Logger.Error(Thread.CurrentThread.Name + " encountered an error and cannot continue: ", e);
                OnThreadDied();
            }
            // Runs after a normal stop and after a handled abort or exception.
            _executionStopWatch?.Stop();
            _workerThreadMetrics?.AppendWorkerThreadSummary(threadName, _executionStopWatch);
        }

        /// <summary>
        /// Handles both the engine's ResetArtifactTimeout and the writer's HitWritten; the id is
        /// compared with this thread's managed id.
        /// </summary>
        private void ResetThreadTimeout(object sender, int threadId)
        {
            if (threadId == _thread.ManagedThreadId)
            {
                ResetTimer();
            }
        }

        private void OnThreadDied()
        {
            ThreadDied?.Invoke(this, EventArgs.Empty);
        }
    }
}
