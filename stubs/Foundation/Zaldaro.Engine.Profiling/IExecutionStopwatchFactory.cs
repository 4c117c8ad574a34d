// Stand-in for Zaldaro.Engine.Profiling.IExecutionStopwatchFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Profiling
{
    public interface IExecutionStopwatchFactory
    {
        /// <summary>A new stopwatch, not started.</summary>
        IExecutionStopwatch Create();
    }
}
