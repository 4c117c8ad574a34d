/*
 * Samples the current process's CPU time through a Windows performance counter, and reports its
 * average and peak as percentages of the whole machine.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Zaldaro.Engine.Common.Monitors
{
    public sealed class CpuMonitor : BaseMonitor
    {
        private readonly PerformanceCounter _performanceCounter;

        public CpuMonitor(TimeSpan delay)
            : base(delay)
        {
            // Only the process name is needed to select the counter instance, so the process
            // object is disposed right afterwards.
            using (var process = Process.GetCurrentProcess())
            {
                _performanceCounter = new PerformanceCounter(
                    "Process",
                    "% Processor Time",
                    process.ProcessName);
            }
        }

        public double AverageCpuUsage
        {
            get { return _resourceAverage; }
        }

        public double HighestCpuUsagePeak
        {
            get { return _resourceUsagePeak; }
        }

        public override void Report(Action<string, object> valueWriter)
        {
            // Values are rounded to two decimals, so 37.456 is written as 37.46%.
            valueWriter("AverageCpuUsage", Math.Round(AverageCpuUsage, 2) + "%");
            valueWriter("HighestCpuUsagePeak", Math.Round(HighestCpuUsagePeak, 2) + "%");
        }

        protected override async Task MeasureUsage()
        {
            // Each pass waits first and then samples, so no reading is taken at the moment of
            // Start.
            do
            {
                await Delay();
                // The counter adds up time across all cores and can exceed 100; dividing by the
                // processor count scales it to the whole machine, so 200 on 4 processors becomes
                // 50.
                UpdateAverage(_performanceCounter.NextValue() / Environment.ProcessorCount);
            } while (_cancellationTokenSource.IsCancellationRequested == false);
        }
    }
}
