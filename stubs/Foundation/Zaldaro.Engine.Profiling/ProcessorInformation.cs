// Stand-in for Zaldaro.Engine.Profiling.ProcessorInformation, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Profiling
{
    public class ProcessorInformation : IProcessorInformation
    {
        public string Name { get; set; }

        public string DataWidth { get; set; }

        public string AddressWidth { get; set; }

        public string NumberOfCores { get; set; }

        public string NumberOfLogicalProcessors { get; set; }
    }
}
