// Stand-in for Zaldaro.Engine.Profiling.IExecutionStopwatch, from an assembly that cannot be had here.
// Measures wall-clock time and the CPU time of the thread that runs the measured work.
using System;

namespace Zaldaro.Engine.Profiling
{
    public interface IExecutionStopwatch
    {
        void Start();

        void Stop();

        /// <summary>Resets both times to zero and starts again.</summary>
        void Restart();

        TimeSpan ElapsedWallClockTimeSpan { get; }

        TimeSpan ElapsedThreadExecutionTimeSpan { get; }
    }
}
