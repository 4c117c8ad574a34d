/*
 * Runs the artifact engine over one file's data stream and does nothing with its result. Parse
 * wraps the file in a searchable source and times that setup with a thread execution stopwatch. It
 * records the time in the performance metrics when they are present. It then calls the engine,
 * passing through the worker information, pause trigger, metrics and description updater.
 */
using DiscUtils;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Matching.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Engine.Profiling;
using System;
using System.Threading;
using Zaldaro.Application.Search.SearchDefinitions;

namespace Zaldaro.Engine.Common.Multithreading.WorkItemParser
{
    public class WorkItemParserOnly : IWorkItemParser
    {
        private readonly IFile _file;
        private readonly IExecutionStopwatchFactory _stopwatchFactory;
        private readonly IPatternEngineBuilderFactory _patternEngineBuilderFactory;


        public WorkItemParserOnly(IFile file, IExecutionStopwatchFactory stopwatchFactory, IPatternEngineBuilderFactory patternEngineBuilderFactory)
        {
            _file = file;
            _stopwatchFactory = stopwatchFactory;
            _patternEngineBuilderFactory = patternEngineBuilderFactory;
        }

        public void Parse(SearchInformation searchInfo, IArtifactEngine artifactEngine, IWorkerInformation workerInformation, IPlatformTranslator platformTranslator, ManualResetEvent pauseTrigger, IPerformanceMetrics performanceMetrics, Action<string> updateDescription)
        {
            // Only the construction of the source and the searchable is timed; the engine's parse
            // is not.
            IExecutionStopwatch searchableStopwatch = _stopwatchFactory.Create();
            searchableStopwatch.Start();
            ISearchableSource source = new SearchableSource(
                _file.Path,
                _file,
                searchInfo.Type,
                platformTranslator.ToApiType(searchInfo.Platform),
                searchInfo.OriginalSource.Value);
            Searchable searchable = new Searchable(source, searchInfo.Stream, null, 0, 0, searchInfo.Stream.Length, _patternEngineBuilderFactory);
            searchableStopwatch.Stop();

            // Metrics are optional; without them the setup time is measured but discarded. The
            // entry is recorded under the current thread's name, with the milliseconds truncated
            // to a whole number.
            if (performanceMetrics != null)
            {
                performanceMetrics.AppendWorkerWork(Thread.CurrentThread.Name, WorkType.SetupSearchable, (long)searchableStopwatch.ElapsedThreadExecutionTimeSpan.TotalMilliseconds);
            }

            // The hunt statuses the engine returns are discarded here, which is what separates
            // this parser from the chaining carver.
            artifactEngine.Parse(searchable, workerInformation, performanceMetrics, pauseTrigger, updateDescription);
        }
    }
}
