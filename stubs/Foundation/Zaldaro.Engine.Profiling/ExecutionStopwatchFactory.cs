// Stand-in for the stopwatch factory of Zaldaro.Engine.Profiling, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Profiling
{
    public sealed class ExecutionStopwatchFactory : IExecutionStopwatchFactory
    {
        public IExecutionStopwatch Create() => new ExecutionStopwatch();
    }
}
