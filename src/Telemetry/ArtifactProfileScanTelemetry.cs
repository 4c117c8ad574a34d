/*
 * Reports one telemetry event when a scan starts with an artifact profile chosen. The scan
 * definition's selected profile id is checked, and any non-empty Guid calls
 * NotifyArtifactProfileUsed on the injected telemetry manager.
 */
using System;
using Zaldaro.Analytics;
using Zaldaro.Engine.Common.Search;

namespace Zaldaro.Engine.Common.Telemetry
{
    internal sealed class ArtifactProfileScanTelemetry : ScanTelemetryMetricBase
    {
        private readonly IEngineTelemetryManager _telemetryManager;

        public ArtifactProfileScanTelemetry(IEngineTelemetryManager telemetryManager)
        {
            _telemetryManager = telemetryManager;            
        }


        public override void OnScanStarting(object sender, ScanStartingEventArgs e)
        {
            var artifactProfileId = e.ScanDefinition.SelectedArtifactProfileId;

            if (artifactProfileId != Guid.Empty)
            {
                _telemetryManager.NotifyArtifactProfileUsed();
            }            
        }
    }
}
