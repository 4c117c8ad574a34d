// Stand-in for Zaldaro.Engine.Profiling.IProcessorInformation, from an assembly that cannot be had here.
// One processor as the system describes it; each value is text, empty when unknown.
using System;

namespace Zaldaro.Engine.Profiling
{
    public interface IProcessorInformation
    {
        string Name { get; set; }

        string DataWidth { get; set; }

        string AddressWidth { get; set; }

        string NumberOfCores { get; set; }

        string NumberOfLogicalProcessors { get; set; }
    }
}
