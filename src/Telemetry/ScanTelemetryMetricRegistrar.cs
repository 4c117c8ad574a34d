/*
 * Passes each scan lifecycle event to every telemetry metric in a fixed collection, calling them
 * in the collection's order.
 */
using System.Collections.Generic;
using Zaldaro.Analytics;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search;
using Zaldaro.Engine.Common.Utilities;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class ScanTelemetryMetricRegistrar : IScanTelemetryMetricRegistrar
    {
        internal ScanTelemetryMetricRegistrar(IReadOnlyCollection<IScanTelemetryMetric> telemetryMetrics)
        {
            Contract.RequireNotNull(telemetryMetrics, nameof(telemetryMetrics));

            // The collection is stored as given and exposed through Metrics; an empty one makes
            // every handler do nothing.
            Metrics = telemetryMetrics;
        }

        public IReadOnlyCollection<IScanTelemetryMetric> Metrics { get; }

        public void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            // Metric calls are not wrapped, so a metric that throws stops the loop, and later
            // metrics miss that event.
            foreach (var metric in Metrics)
            {
                metric.OnScanStarting(sender, e);
            }
        }

        public void OnCaseWritingStarting(object sender, CaseWritingStartedEventArgs e)
        {
            foreach (var metric in Metrics)
            {
                metric.OnCaseWritingStarting(sender, e);
            }
        }

        public void OnScanCompleted(object sender, IScanCompletedEventArgs e)
        {
            foreach (var metric in Metrics)
            {
                metric.OnScanCompleted(sender, e);
            }
        }
    }
}
