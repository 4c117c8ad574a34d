/*
 * Base for the work items WorkerThread runs. The public DoWork stores the performance metrics on
 * the item, then calls the abstract overload that subclasses implement. Subclasses call
 * OnNewItemStarted when they begin a new unit of work. WorkerThread subscribes to that event to
 * restart its timeout stopwatch, so an item that keeps reporting progress is not timed out.
 */
using System;
using System.Threading;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Profiling;

namespace Zaldaro.Engine.Common.Multithreading
{
    public abstract class WorkItem : IWorkItem
    {
        public event NewItemStartedEventHandler NewItemStarted;

        public SearchInformation SearchInfo { get; }
        public IPerformanceMetrics PerformanceMetrics { get; private set; }
        
        public abstract string Description { get; }

        public void DoWork(IArtifactEngine artifactEngine, IWorkerInformation workerInformation, IPerformanceMetrics performanceMetrics, IPlatformTranslator platformTranslator, ManualResetEvent pauseTrigger, Action<string> updateSearchStatusDescription)
        {
            // Stored before the subclass runs so its code can read PerformanceMetrics, which may
            // be null.
            PerformanceMetrics = performanceMetrics;
            DoWork(artifactEngine, workerInformation, platformTranslator, pauseTrigger, updateSearchStatusDescription);
        }

        public abstract void DoWork(IArtifactEngine artifactEngine, IWorkerInformation workerInformation, IPlatformTranslator platformTranslator, ManualResetEvent pauseTrigger, Action<string> updateDescription);

        protected WorkItem(SearchInformation searchInfo)
        {
            SearchInfo = searchInfo;
        }

        protected string CurrentProcessingArtifact;
        protected virtual void OnNewItemStarted()
        {
            NewItemStarted?.Invoke();
        }
    }
}
