/*
 * When a scan starts with the setting to ignore Thumbs.db as a non-relevant file turned on, tells
 * the engine telemetry manager that the ignore-non-relevant-files feature was used.
 */
using Zaldaro.Analytics;
using Zaldaro.ApplicationSettings;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class NonRelevantFilesScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public NonRelevantFilesScanTelemetry(IEngineTelemetryManager telemetryManager)
        {
            _telemetryManager = telemetryManager;
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            // Only this one setting is read, so the feature counts as used whenever it is true.
            var thumbsDbDisabled = e.ApplicationSettings.Get<bool>(SettingsKey.NonRelevantFilesIgnoreThumbsDb);
            if (thumbsDbDisabled)
            {
                _telemetryManager.NotifyIgnoreNonRelevantFilesFeatureUsed();
            }
        }
    }
}
