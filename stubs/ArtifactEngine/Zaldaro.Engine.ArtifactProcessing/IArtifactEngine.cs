// Stand-in for Zaldaro.Engine.ArtifactProcessing.IArtifactEngine, from an assembly that cannot be had here.
// Runs the artifacts' hunters over files (parse), buffers (carve) and paths, and publishes what they find.
using System;
using System.Collections.Generic;
using System.Threading;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Engine.Profiling;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public interface IArtifactEngine
    {
        /// <summary>Raised for every hit found; the sender is the artifact.</summary>
        event EventHandler<IWriteHitEventArgs> PublishHit;

        /// <summary>Raised while a hunter makes progress, with the managed id of the worker thread, so its timeout restarts.</summary>
        event EventHandler<int> ResetArtifactTimeout;

        /// <summary>Runs the parsing hunters over the searchable's stream; returns the hunt statuses they reported.</summary>
        IReadOnlyCollection<HuntStatusId> Parse(IEngineSearchable searchable, IWorkerInformation workerInformation, IPerformanceMetrics performanceMetrics, ManualResetEvent pauseTrigger, Action<string> updateDescription);

        /// <summary>Runs the carvers over the searchable's buffer from startIndex.</summary>
        void Carve(IEngineSearchable searchable, IReadOnlyCollection<HuntStatusId> huntStatuses, int startIndex, IWorkerInformation workerInformation, IPerformanceMetrics performanceMetrics);

        /// <summary>Runs the path hunters on a source that is only a path; reports each artifact's name as it starts.</summary>
        void SearchPath(ISearchableSource source, Action<string> currentArtifact);
    }
}
