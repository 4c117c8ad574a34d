/*
 * On scan completion, forwards each installed-application hit from the scan results to the
 * artifacts telemetry manager, one notification per hit.
 */
using Zaldaro.Analytics;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class InstalledApplicationsTelemetryMetric : ScanTelemetryMetricBase
    {
        private readonly IArtifactsTelemetryManager _telemetryManager;

        public InstalledApplicationsTelemetryMetric(IArtifactsTelemetryManager telemetryManager)
        {
            _telemetryManager = telemetryManager;
        }

        public override void OnScanCompleted(object sender, IScanCompletedEventArgs e)
        {
            // Null-conditional access covers null event args, null artifact hits and a null hit
            // list alike; any of these ends the handler without sending anything.
            var installedApplicationsHits = e?.ArtifactHits?.InstalledApplicationsHits;
            if (installedApplicationsHits == null)
            {
                return;
            }

            foreach (var installedApplication in installedApplicationsHits)
            {
                _telemetryManager.NotifyInstalledApplications(installedApplication);
            }
        }
    }
}
