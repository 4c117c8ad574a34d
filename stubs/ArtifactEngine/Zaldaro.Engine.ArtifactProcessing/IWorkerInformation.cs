// Stand-in for Zaldaro.Engine.ArtifactProcessing.IWorkerInformation, from an assembly that cannot be had here.
// What a worker thread is doing: the artifact it runs and a log of its steps for the current work item.
using System;
using System.Collections.Generic;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public interface IWorkerInformation
    {
        string CurrentArtifact { get; set; }

        IReadOnlyList<string> Log { get; }

        void AddLog(string entry);

        void ClearLog();
    }
}
