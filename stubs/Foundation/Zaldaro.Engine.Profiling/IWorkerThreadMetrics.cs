// Stand-in for Zaldaro.Engine.Profiling.IWorkerThreadMetrics, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Profiling
{
    public interface IWorkerThreadMetrics { }
}
