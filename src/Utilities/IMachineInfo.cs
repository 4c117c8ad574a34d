/*
 * Declares read access to facts about the host machine: physical memory, operating system version,
 * logical processor count, manufacturer, model, a unique identifier, processor and GPU names,
 * Windows Defender state and enabled antivirus products.
 */
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.Utilities {
    public interface IMachineInfo {
        ulong TotalPhysicalMemory { get; }
        string OperatingSystemVersion { get; }
        int NumberOfLogicalProcessors { get; }

        string ComputerManufacturer();
        string ComputerModel();
        string UniqueIdentifier();
        bool IsWindowsDefenderActive();
        IEnumerable<string> ProcessorName();
        IEnumerable<string> GpuMakeAndModel();
        IReadOnlyCollection<string> EnabledAntivirusProducts();
    }
}
