/*
 * At scan start, tells the engine telemetry manager that PhotoDNA is enabled when the matching
 * application setting is true; a false setting sends nothing.
 */
using Zaldaro.Analytics;
using Zaldaro.ApplicationSettings;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class PhotoDnaScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public PhotoDnaScanTelemetry(IEngineTelemetryManager telemetryManager)
        {
            _telemetryManager = telemetryManager;
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            // The setting is read as a bool from the application settings carried on the event
            // args.
            var photoDnaEnabled = e.ApplicationSettings.Get<bool>(SettingsKey.EnablePhotoDna);
            if (photoDnaEnabled)
            {
                _telemetryManager.NotifyPhotoDnaEnabled();
            }
        }
    }
}
