// Stand-in for Zaldaro.Engine.Profiling.IPerformanceMetrics, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Profiling
{
    public interface IPerformanceMetrics { }
}
