// Stand-in for Zaldaro.Engine.Profiling.ProcessorInformation, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Profiling
{
    public class ProcessorInformation { }
}
