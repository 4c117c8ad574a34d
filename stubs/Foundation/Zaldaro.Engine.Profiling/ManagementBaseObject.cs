// Stand-in for Zaldaro.Engine.Profiling.ManagementBaseObject, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Profiling
{
    public class ManagementBaseObject { }
}
