// Stand-in for Zaldaro.Engine.Profiling.WorkerFarmMetrics, from an assembly that cannot be had here.
// One worker farm: the search definitions it worked on and the metrics of each of its threads.
using System;
using System.Collections.Generic;

namespace Zaldaro.Engine.Profiling
{
    public class WorkerFarmMetrics
    {
        public List<string> SearchDefinitions { get; } = new List<string>();

        public Dictionary<string, WorkerThreadMetrics> WorkerThreads { get; } = new Dictionary<string, WorkerThreadMetrics>();

        public void CreateWorkerThreadIfNecessary(string threadId)
        {
            var key = threadId ?? string.Empty;
            if (!WorkerThreads.ContainsKey(key))
            {
                WorkerThreads[key] = new WorkerThreadMetrics();
            }
        }
    }
}
