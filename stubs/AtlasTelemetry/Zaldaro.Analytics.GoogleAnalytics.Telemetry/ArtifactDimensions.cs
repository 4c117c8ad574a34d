// Stand-in for Zaldaro.Analytics.GoogleAnalytics.Telemetry.ArtifactDimensions, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Analytics.GoogleAnalytics.Telemetry
{
    /// <summary>The dimensions of an artifact telemetry record.</summary>
    public enum ArtifactDimensions
    {
        Platform,
        Artifact,
        AppName,
        AppVersion,
        AppPackage
    }
}
