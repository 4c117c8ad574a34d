// Stand-in for Zaldaro.Analytics.IArtifactSpecificTelemetry, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Analytics
{
    /// <summary>A hit's telemetry record: dimension name to value.</summary>
    public interface IArtifactSpecificTelemetry
    {
        IDictionary<string, object> GetTelemetryStatistics();
    }
}
