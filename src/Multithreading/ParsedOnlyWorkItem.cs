/*
 * Parses artifacts out of a single file from a file system. DoWork opens the file content, exposes
 * it to the parser through SearchInfo.Stream and lets the WorkItemParser run. Each progress
 * message becomes the current artifact name shown in Description. Subclasses can swap
 * WorkItemParser in their constructor to change how the file is handled.
 */
using System;
using System.Threading;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Common.Multithreading.WorkItemParser;
using Zaldaro.Engine.Profiling;
using Zaldaro.Localization;
using DiscUtils;
using Zaldaro.Matching.Api;
using Logger = DiscUtils.Logging.Logger;
using IFile = DiscUtils.IFile;

namespace Zaldaro.Engine.Common.Multithreading
{
    public class ParsedOnlyWorkItem : WorkItem
    {
        /// <summary>
        /// Set to a parse-only parser here; ParsedWorkItem replaces it after this constructor runs.
        /// </summary>
        protected IWorkItemParser WorkItemParser;
        private readonly IFile _file;

        public ParsedOnlyWorkItem(IFile file, SearchInformation searchInfo, IExecutionStopwatchFactory stopwatchFactory, IPatternEngineBuilderFactory patternEngineBuilderFactory) : base(searchInfo)
        {
            _file = file;
            WorkItemParser = new WorkItemParserOnly(file, stopwatchFactory, patternEngineBuilderFactory);
        }

        /// <summary>
        /// Includes the artifact name once the parser has reported one; the path is beautified when
        /// a file system is present.
        /// </summary>
        public override string Description => string.IsNullOrWhiteSpace(CurrentProcessingArtifact)
            ? string.Format(
                EngineStrings.IEF_ThreadStatus_Parsing,
                SearchInfo.FileSystem != null
                    ? SearchInfo.FileSystem.Beautify(_file.Path)
                    : _file.Path)
            : string.Format(
                EngineStrings.IEF_ThreadStatus_Parsing_WithApplicationName,
                SearchInfo.FileSystem != null
                    ? SearchInfo.FileSystem.Beautify(_file.Path)
                    : _file.Path,
                CurrentProcessingArtifact);

        public override void DoWork(IArtifactEngine artifactEngine, IWorkerInformation workerInformation, IPlatformTranslator platformTranslator, ManualResetEvent pauseTrigger, Action<string> updateDescription)
        {
            if (SearchInfo.FileSystem != null)
            {
                using (var stream = _file.Content.GetStream())
                {
                    // A file with no content stream is skipped without parsing.
                    if (stream == null) return;

                    SearchInfo.Stream = stream;
                    WorkItemParser.Parse(SearchInfo, artifactEngine, workerInformation, platformTranslator, pauseTrigger, PerformanceMetrics, (msg) =>
                    {
                        CurrentProcessingArtifact = msg;
                        OnNewItemStarted();
                        updateDescription(Description);
                    });
                }
            }
            else
            {
                Logger.Warn("Cannot process physical drives with empty file systems.");
            }

            // Cleared after the using block has disposed the stream, so SearchInfo no longer
            // refers to it.
            SearchInfo.Stream = null;
        }
    }
}
