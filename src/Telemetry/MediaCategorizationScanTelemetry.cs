/*
 * At scan start, tells the engine telemetry manager that picture categorization is enabled when
 * its application setting is true; otherwise nothing is sent.
 */
using Zaldaro.Analytics;
using Zaldaro.ApplicationSettings;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class MediaCategorizationScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public MediaCategorizationScanTelemetry(IEngineTelemetryManager telemetryManager)
        {
            _telemetryManager = telemetryManager;
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            // Read from the application settings carried by the event, not from the scan
            // definition.
            var pictureCategorization = e.ApplicationSettings.Get<bool>(SettingsKey.EnablePictureCategorization);
            if (pictureCategorization)
            {
                _telemetryManager.NotifyPictureCategorizationEnabled();
            }
        }
    }
}
