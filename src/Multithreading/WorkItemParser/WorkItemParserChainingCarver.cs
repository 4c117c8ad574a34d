/*
 * Runs the artifact engine over one file's data stream, then hands the resulting hunt statuses to
 * a callback. Parse wraps the file in a searchable source and times that setup on the current
 * thread. It records the setup time in the performance metrics when they are given. It then calls
 * the engine and passes the statuses, the search information and the file to the callback supplied
 * at construction. That last step is what sets it apart from the parser that only parses.
 */
using DiscUtils;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Profiling;
using Zaldaro.Matching.Api;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Zaldaro.Engine.Common.Multithreading.WorkItemParser
{
    public class WorkItemParserChainingCarver : IWorkItemParser
    {
        private readonly IFile _file;
        /// <summary>
        /// Called once after each Parse with the statuses the engine returned.
        /// </summary>
        private readonly CarvingCallback _carvingCallback;
        private readonly IExecutionStopwatchFactory _stopwatchFactory;
        private readonly IPatternEngineBuilderFactory _patternEngineBuilderFactory;

        /// <summary>
        /// Signature of the callback that receives one parse's search information, hunt statuses
        /// and file.
        /// </summary>
        public delegate void CarvingCallback(Zaldaro.Application.Search.SearchDefinitions.SearchInformation searchInfo, IReadOnlyCollection<Zaldaro.Artifacts.Api.Metadata.Ids.HuntStatusId> huntStatuses, IFile file);

        public WorkItemParserChainingCarver(IFile file, CarvingCallback carvingCallback, IExecutionStopwatchFactory stopwatchFactory, IPatternEngineBuilderFactory patternEngineBuilderFactory)
        {
            _file = file;
            _carvingCallback = carvingCallback;
            _stopwatchFactory = stopwatchFactory;
            _patternEngineBuilderFactory = patternEngineBuilderFactory;
        }

        public void Parse(Zaldaro.Application.Search.SearchDefinitions.SearchInformation searchInfo, IArtifactEngine artifactEngine, IWorkerInformation workerInformation, IPlatformTranslator platformTranslator, System.Threading.ManualResetEvent pauseTrigger, IPerformanceMetrics performanceMetrics, Action<string> updateDescription)
        {
            // The stopwatch measures thread execution time for building the source and the
            // searchable only, not for the engine's parse.
            IExecutionStopwatch searchableStopwatch = _stopwatchFactory.Create();
            searchableStopwatch.Start();
            ISearchableSource source = new SearchableSource(
                _file.Path,
                _file,
                searchInfo.Type,
                platformTranslator.ToApiType(searchInfo.Platform),
                searchInfo.OriginalSource.Value);
            // The searchable is built over the search stream, using the stream's full Length.
            Searchable searchable = new Searchable(source, searchInfo.Stream, null, 0, 0, searchInfo.Stream.Length, _patternEngineBuilderFactory);
            searchableStopwatch.Stop();

            if (performanceMetrics != null)
            {
                // Elapsed milliseconds are cast to long, which drops the fraction, so 12.9 ms is
                // recorded as 12.
                performanceMetrics.AppendWorkerWork(Thread.CurrentThread.Name, WorkType.SetupSearchable, (long)searchableStopwatch.ElapsedThreadExecutionTimeSpan.TotalMilliseconds);
            }

            // The pause trigger, metrics and description updater are passed to the engine
            // unchanged.
            IReadOnlyCollection<Zaldaro.Artifacts.Api.Metadata.Ids.HuntStatusId> huntStatuses = artifactEngine.Parse(searchable, workerInformation, performanceMetrics, pauseTrigger, updateDescription);
            // The callback runs only if the engine's Parse returns without throwing.
            _carvingCallback(searchInfo, huntStatuses, _file);
        }
    }
}
