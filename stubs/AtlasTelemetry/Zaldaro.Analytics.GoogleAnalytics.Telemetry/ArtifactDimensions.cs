// Stand-in for Zaldaro.Analytics.GoogleAnalytics.Telemetry.ArtifactDimensions, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Analytics.GoogleAnalytics.Telemetry
{
    public enum ArtifactDimensions { }
}
