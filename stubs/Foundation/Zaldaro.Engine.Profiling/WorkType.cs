// Stand-in for Zaldaro.Engine.Profiling.WorkType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Profiling
{
    public enum WorkType { }
}
