/*
 * Reports the case type of a newly created case when a scan starts, while scans that append to an
 * existing case report nothing. The constructor rejects a null telemetry manager through
 * Contract.RequireNotNull.
 */
using Zaldaro.Analytics;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class CaseTypeSelectionScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public CaseTypeSelectionScanTelemetry(IEngineTelemetryManager telemetryManager)            
        {
            Contract.RequireNotNull(telemetryManager, nameof(telemetryManager));            
            _telemetryManager = telemetryManager;            
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            if (!e.ScanDefinition.SearchOptions.AppendCase)
            {
                string caseType = e.ScanDefinition.CaseInfo.CaseType.FriendlyName;

                // Case types whose Value is 18 or more are reported with a prefix: a type named X
                // with Value 20 is sent as "custom:X", and one with Value 3 is sent as "X".
                if (e.ScanDefinition.CaseInfo.CaseType.Value >= 18)
                {
                    caseType = "custom:" + caseType;
                }

                _telemetryManager?.NotifyCaseType(caseType);
            }
        }
    }
}
