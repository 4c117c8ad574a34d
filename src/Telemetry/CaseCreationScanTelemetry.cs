/*
 * Records at scan start whether the scan creates a new case or appends evidence to an existing
 * one. The AppendCase search option chooses between the two telemetry calls, and exactly one of
 * them is made per scan.
 */
using Zaldaro.Analytics;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class CaseCreationScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public CaseCreationScanTelemetry(IEngineTelemetryManager telemetryManager)            
        {
            _telemetryManager = telemetryManager;            
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            if (!e.ScanDefinition.SearchOptions.AppendCase)
            {
                _telemetryManager?.NotifyNewCaseCreated();
            }
            else
            {
                _telemetryManager?.NotifyEvidenceAppendedToCase();
            }            
        }
    }
}
