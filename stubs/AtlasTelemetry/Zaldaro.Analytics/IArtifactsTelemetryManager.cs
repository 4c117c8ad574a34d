// Stand-in for Zaldaro.Analytics.IArtifactsTelemetryManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Analytics
{
    public interface IArtifactsTelemetryManager { }
}
