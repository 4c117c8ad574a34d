// Stand-in for Zaldaro.Engine.Profiling.SearchThreadMetrics, from an assembly that cannot be had here.
// The search thread's times, as written to PerformanceMetrics.json.
using System;

namespace Zaldaro.Engine.Profiling
{
    public class SearchThreadMetrics
    {
        public SearchThreadMetrics(IExecutionStopwatch stopwatch)
        {
            if (stopwatch == null)
            {
                throw new ArgumentNullException(nameof(stopwatch));
            }
            WallClockMs = (long)stopwatch.ElapsedWallClockTimeSpan.TotalMilliseconds;
            ThreadExecutionMs = (long)stopwatch.ElapsedThreadExecutionTimeSpan.TotalMilliseconds;
        }

        public long WallClockMs { get; }

        public long ThreadExecutionMs { get; }
    }
}
