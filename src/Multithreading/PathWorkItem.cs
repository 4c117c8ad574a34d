/*
 * Hands a path to the artifact engine's SearchPath and turns each progress message into the work
 * item's description.
 */
using System;
using System.Threading;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Engine.ArtifactProcessing;
using Zaldaro.Engine.Artifacts.Searching;
using Zaldaro.Engine.Profiling;
using Zaldaro.Localization;

namespace Zaldaro.Engine.Common.Multithreading
{
    public class PathWorkItem : WorkItem
    {
        private readonly string _path;
        private readonly SearchInformation _searchInfo;

        public PathWorkItem(string path, SearchInformation searchInfo)
            : base(searchInfo)
        {
            _path = path;
            _searchInfo = searchInfo;
        }

        /// <summary>
        /// Shows the path alone until the engine reports an artifact, then the path with that
        /// artifact's name.
        /// </summary>
        public override string Description => string.IsNullOrWhiteSpace(CurrentProcessingArtifact)
            ? string.Format(EngineStrings.IEF_ThreadStatus_SearchingPaths, _path)
            : string.Format(EngineStrings.IEF_ThreadStatus_SearchingPaths_WithApplicationName, _path, CurrentProcessingArtifact);

        public override void DoWork(IArtifactEngine artifactEngine, IWorkerInformation workerInformation, IPlatformTranslator platformTranslator, ManualResetEvent pauseTrigger, Action<string> updateDescription)
        {
            // Built from the path alone, without a file or stream, unlike the source the carving
            // work item builds.
            var source = new SearchableSource(
                _path,
                _searchInfo.Type,
                platformTranslator.ToApiType(_searchInfo.Platform),
                _searchInfo.OriginalSource.Value);

            // Each message records the current artifact, raises OnNewItemStarted and pushes the
            // refreshed Description to the caller.
            artifactEngine.SearchPath(source, (msg) =>
            {
                CurrentProcessingArtifact = msg;
                OnNewItemStarted();
                updateDescription(Description);
            });
        }
    }
}
