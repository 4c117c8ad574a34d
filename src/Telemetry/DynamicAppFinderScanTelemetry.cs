/*
 * Tells the engine telemetry manager that the dynamic application finder is enabled when a scan
 * starts; nothing is sent when that setting is off.
 */
using Zaldaro.Analytics;
using Zaldaro.ApplicationSettings;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class DynamicAppFinderScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public DynamicAppFinderScanTelemetry(IEngineTelemetryManager telemetryManager)
        {
            _telemetryManager = telemetryManager;
        }

        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            var isDafEnabled = e.ApplicationSettings.Get<bool>(SettingsKey.DynamicApplicationFinder_Enabled);
            if (!isDafEnabled)
            {
                return;
            }

            // The null-conditional call sends nothing if the constructor was given a null manager,
            // since it does not check its argument.
            _telemetryManager?.NotifyDafEnabled();
        }
    }
}
