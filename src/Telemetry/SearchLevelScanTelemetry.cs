/*
 * At scan start, reports the platform and search level of every search definition to the engine
 * telemetry manager, covering regular, encrypted and acquire-imaging definitions in that order.
 */
using Zaldaro.Analytics;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class SearchLevelScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public SearchLevelScanTelemetry(IEngineTelemetryManager telemetryManager)
        {
            _telemetryManager = telemetryManager;
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        { 
            // One notification per definition, so two definitions with the same platform and level
            // send two identical notifications.
            foreach (var searchDef in e.ScanDefinition.SearchDefinitions)
            {
                _telemetryManager.NotifySearchLevelUsed(searchDef.Platform.ToString(), searchDef.SearchLevel.ToString());
            }

            // Encrypted and acquire-imaging definitions are reported the same way, with both
            // values sent as their ToString text.
            foreach (var encryptedSearchDef in e.ScanDefinition.EncryptedSearchDefinitions)
            {
                _telemetryManager.NotifySearchLevelUsed(encryptedSearchDef.Platform.ToString(), encryptedSearchDef.SearchLevel.ToString());
            }

            foreach (var acquireImagingSearchDefinition in e.ScanDefinition.AcquireImagingSearchDefinitions)
            {
                _telemetryManager.NotifySearchLevelUsed(acquireImagingSearchDefinition.Platform.ToString(), acquireImagingSearchDefinition.SearchLevel.ToString());
            }
        }
    }
}
