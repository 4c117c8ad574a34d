// Stand-in for the per-thread metrics of Zaldaro.Engine.Profiling, from an assembly that cannot be had here.
// One worker thread's times, as written to PerformanceMetrics.json: milliseconds per kind of work, dequeue waits and
// the thread's total execution time.
using System;
using System.Collections.Generic;

namespace Zaldaro.Engine.Profiling
{
    public class WorkerThreadMetrics
    {
        public IDictionary<string, long> WorkMs { get; } = new SortedDictionary<string, long>(StringComparer.Ordinal);

        public long DequeueMs { get; private set; }

        public long DequeueCount { get; private set; }

        public long ExecutionWallClockMs { get; private set; }

        public long ExecutionThreadMs { get; private set; }

        public void RecordWorkTime(WorkType work, long elapsedMs)
        {
            var key = work.ToString();
            WorkMs.TryGetValue(key, out var total);
            WorkMs[key] = total + elapsedMs;
        }

        public void RecordDequeueTime(long elapsedMs)
        {
            DequeueMs += elapsedMs;
            DequeueCount++;
        }

        public void RecordExecutionTime(IExecutionStopwatch stopwatch)
        {
            if (stopwatch == null)
            {
                return;
            }
            ExecutionWallClockMs = (long)stopwatch.ElapsedWallClockTimeSpan.TotalMilliseconds;
            ExecutionThreadMs = (long)stopwatch.ElapsedThreadExecutionTimeSpan.TotalMilliseconds;
        }
    }
}
