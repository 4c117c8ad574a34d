/*
 * Base for monitors that sample one resource in a background loop and keep a running average and a
 * peak of the samples. A subclass supplies MeasureUsage, which waits with Delay and feeds each
 * reading to UpdateAverage. Start launches that loop, and Stop cancels the shared token, which
 * ends the wait in Delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Engine.Common.Monitors
{
    public abstract class BaseMonitor : IResourceMonitor
    {
        /// <summary>
        /// Created once and never replaced, so after Stop the token stays cancelled for the life of
        /// the instance.
        /// </summary>
        protected readonly CancellationTokenSource _cancellationTokenSource;
        protected double _resourceAverage;
        protected double _resourceUsagePeak;
        protected double _resourceUsage;
        protected int _sampleSize;
        private readonly TimeSpan _delay;

        protected BaseMonitor(TimeSpan delay)
        {
            _delay = delay;
            _cancellationTokenSource = new CancellationTokenSource();
        }

        public Task MeasureUsageTask { get; private set; }

        public void Start()
        {
            // Start resets the peak and current usage but not the average or the sample count, so
            // the average keeps the samples from earlier runs.
            _resourceUsagePeak = 0;
            _resourceUsage = 0;
            MeasureUsageTask = MeasureUsage();
        }

        public void Stop()
        {
            _cancellationTokenSource.Cancel();
        }

        public void Dispose()
        {
            _cancellationTokenSource.Dispose();
        }

        public abstract void Report(Action<string, object> valueWriter);

        protected void UpdateAverage(float usageDataPoint)
        {
            // Incremental mean: with an average of 10 over 2 samples, a reading of 16 gives (16 +
            // 2 × 10) / 3 = 12, and the count becomes 3.
            _resourceAverage = ((usageDataPoint + (_sampleSize * _resourceAverage)) / (_sampleSize + 1));
            _sampleSize += 1;
            if (usageDataPoint > _resourceUsagePeak)
            {
                _resourceUsagePeak = usageDataPoint;
            }
        }

        protected async Task Delay()
        {
            // On cancellation Task.Delay throws TaskCanceledException, which ends the measuring
            // loop and leaves MeasureUsageTask cancelled.
            await Task.Delay(_delay, _cancellationTokenSource.Token);
        }

        protected abstract Task MeasureUsage();
    }
}
