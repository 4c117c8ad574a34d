// Stand-in for Zaldaro.Engine.Profiling.IPerformanceMetrics, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Profiling
{
    public interface IPerformanceMetrics
    {
        /// <summary>Charges elapsed milliseconds of one kind of work to a worker thread.</summary>
        void AppendWorkerWork(string threadId, WorkType work, long elapsedMs);

        /// <summary>Adds elapsed milliseconds to a named custom measurement of a category.</summary>
        void AppendCustomWork(string category, string name, long elapsedMs);
    }
}
