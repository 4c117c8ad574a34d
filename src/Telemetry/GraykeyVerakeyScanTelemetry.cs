/*
 * Tells its dedicated telemetry manager that a scan has completed; only the completion hook is
 * overridden, so the base class's empty handlers cover scan start and case writing.
 */
using Zaldaro.Analytics;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class GraykeyVerakeyScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IGraykeyVerakeyTelemetryManager _graykeyVerakeyTelemetryManager;

        public GraykeyVerakeyScanTelemetry(IGraykeyVerakeyTelemetryManager graykeyVerakeyTelemetryManager)
        {
            // The manager is required here, so the unguarded call in OnScanCompleted can rely on
            // it.
            Contract.RequireNotNull(graykeyVerakeyTelemetryManager, nameof(graykeyVerakeyTelemetryManager));
            _graykeyVerakeyTelemetryManager = graykeyVerakeyTelemetryManager;
        }

        public override void OnScanCompleted(object sender, IScanCompletedEventArgs e)
        {
            _graykeyVerakeyTelemetryManager.NotifyScanComplete();
        }
    }
}
