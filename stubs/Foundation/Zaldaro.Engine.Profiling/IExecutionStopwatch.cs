// Stand-in for Zaldaro.Engine.Profiling.IExecutionStopwatch, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Profiling
{
    public interface IExecutionStopwatch { }
}
