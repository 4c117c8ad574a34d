// Stand-in for Zaldaro.Analytics.IArtifactsTelemetryManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Analytics
{
    /// <summary>Telemetry about artifacts and their hits.</summary>
    public interface IArtifactsTelemetryManager
    {
        void NotifyInstalledApplications(IArtifactSpecificTelemetry installedApplication);

        void NotifyArtifactHits(string platform, string applicationName, string artifactName, string groupDescription,
            string customArtifactType, uint total, uint parsed, uint carved);

        void NotifyException(Exception exception, string action);
    }
}
