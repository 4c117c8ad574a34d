// Stand-in for Zaldaro.Analytics.IArtifactSpecificTelemetry, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Analytics
{
    public interface IArtifactSpecificTelemetry { }
}
