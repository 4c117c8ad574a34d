/*
 * Reports the host machine's hardware and operating system to the engine telemetry manager each
 * time a scan starts. The machine info object is created once in the constructor and reused for
 * every scan. It sends RAM size, manufacturer and model, each processor name, the logical
 * processor count, each GPU and the OS version in that order, with blank text replaced by
 * "Unknown".
 */
using System.Collections.Generic;
using Zaldaro.Analytics;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Utilities;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class MachineStatsScanTelemetry : ScanTelemetryMetricBase
    {
        /// <summary>
        /// Divisor that turns a byte count into whole gibibytes.
        /// </summary>
        private const int NumberOfBytesIn1Gb = 1073741824; //(1024*1024*1024)

        private readonly IEngineTelemetryManager _telemetryManager;
        private readonly IMachineInfo _compInfo;

        public MachineStatsScanTelemetry(IEngineTelemetryManager telemetryManager, IMachineInfoFactory machineInfo)
        {
            Contract.RequireNotNull(telemetryManager, nameof(telemetryManager));

            Contract.RequireNotNull(machineInfo, nameof(machineInfo));

            _telemetryManager = telemetryManager;
            _compInfo = machineInfo.Create();
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            // The quotient is cast to int, dropping any fraction: 17,179,869,184 bytes reports 16,
            // and anything under one gibibyte reports 0.
            _telemetryManager.NotifyAmountOfRam((int)(_compInfo.TotalPhysicalMemory / NumberOfBytesIn1Gb));
            _telemetryManager.NotifyComputerManufacturer(UnknownIfNull(_compInfo.ComputerManufacturer()), UnknownIfNull(_compInfo.ComputerModel()));

            IEnumerable<string> processorNames = _compInfo.ProcessorName();
            // One notification per processor name, so a machine reporting two processors sends
            // two.
            foreach (var processorName in processorNames)
            {
                _telemetryManager.NotifyProcessorName(UnknownIfNull(processorName));
            }

            var numberOfProcessors = _compInfo.NumberOfLogicalProcessors;
            _telemetryManager.NotifyNumberOfLogicalProcessors(numberOfProcessors);

            IEnumerable<string> gpus = _compInfo.GpuMakeAndModel();
            // As with processors, each GPU entry gets its own notification.
            foreach (var gpu in gpus)
            {
                _telemetryManager.NotifyGpuMake(UnknownIfNull(gpu));
            }

            _telemetryManager.NotifyOsVersion(UnknownIfNull(_compInfo.OperatingSystemVersion));
        }

        private static string UnknownIfNull(string val)
        {
            // Null, empty and whitespace-only values all become "Unknown"; anything else passes
            // through unchanged.
            return !string.IsNullOrWhiteSpace(val) ? val : "Unknown";
        }

    }
}
