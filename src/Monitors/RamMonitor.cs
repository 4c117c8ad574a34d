/*
 * Samples the current process's private working set through a Windows performance counter, and
 * reports its average and peak in bytes.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Zaldaro.Engine.Common.Monitors
{
    public sealed class RamMonitor : BaseMonitor
    {
        private readonly PerformanceCounter _performanceCounter;

        public RamMonitor(TimeSpan delay)
            : base(delay)
        {
            // The process object is used only for its name, which selects the counter instance,
            // and is disposed right afterwards.
            using (var process = Process.GetCurrentProcess())
            {
                _performanceCounter = new PerformanceCounter(
                    "Process",
                        "Working Set - Private",
                    process.ProcessName);
            }
        }

        public double AverageRamUsage
        {
            get { return _resourceAverage; }
        }

        public double HighestRamUsageUsagePeak
        {
            get { return _resourceUsagePeak; }
        }

        public override void Report(Action<string, object> valueWriter)
        {
            // The F format prints fixed-point with the current culture's default number of
            // decimals, for example 1048576.00 Bytes where that default is two.
            valueWriter("AverageRamUsage", $"{AverageRamUsage:F} Bytes");
            valueWriter("HighestRamUsageUsagePeak", $"{HighestRamUsageUsagePeak:F} Bytes");
        }

        protected override async Task MeasureUsage()
        {
            do
            {
                await Delay();
                // Readings are raw byte counts with no scaling, so the average and the peak are in
                // bytes.
                UpdateAverage(_performanceCounter.NextValue());
            } while (_cancellationTokenSource.IsCancellationRequested == false);
        }
    }
}
