/*
 * At scan start, reports the keyword search type by name to the engine telemetry manager, but only
 * when the scan definition has at least one keyword.
 */
using System.Linq;
using Zaldaro.Analytics;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class KeywordsScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public KeywordsScanTelemetry(IEngineTelemetryManager telemetryManager)
        {
            _telemetryManager = telemetryManager;
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            if (e.ScanDefinition.Keywords.Any())
            {
                // The type is sent as its ToString text; with no manager, nothing is sent.
                _telemetryManager?.NotifyKeywordSearchTypeUsed(e.ScanDefinition.KeywordSearchType.ToString());
            }
        }
    }
}
