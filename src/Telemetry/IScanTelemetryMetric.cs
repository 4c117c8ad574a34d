/*
 * Declares a scan telemetry metric, and a registrar that exposes a read-only collection of metrics
 * alongside the same three handlers.
 */
using System.Collections.Generic;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry {
    public interface IScanTelemetryMetric {
        /// <summary>
        /// Each handler takes a sender object and an argument object, matching the EventHandler
        /// delegate shape, so it can be subscribed directly to the matching scan event.
        /// </summary>
        void OnScanStarting( object sender, ScanStartingEventArgs e );
        void OnCaseWritingStarting( object sender, CaseWritingStartedEventArgs e );
        void OnScanCompleted( object sender, IScanCompletedEventArgs e );
    }

    public interface IScanTelemetryMetricRegistrar {
        IReadOnlyCollection<IScanTelemetryMetric> Metrics {
            get;
        }
        void OnScanStarting( object sender, ScanStartingEventArgs e );
        void OnCaseWritingStarting( object sender, CaseWritingStartedEventArgs e );
        void OnScanCompleted( object sender, IScanCompletedEventArgs e );
    }

}
