// Stand-in for Zaldaro.Engine.Profiling.IWorkerThreadMetrics, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Profiling
{
    public interface IWorkerThreadMetrics
    {
        /// <summary>Adds the milliseconds a worker thread waited to dequeue an item.</summary>
        void AppendWorkerThreadDequeue(string threadId, long elapsedMs);

        /// <summary>Records a worker thread's total execution time.</summary>
        void AppendWorkerThreadSummary(string threadId, IExecutionStopwatch stopwatch);
    }
}
