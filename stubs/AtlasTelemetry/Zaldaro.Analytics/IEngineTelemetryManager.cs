// Stand-in for Zaldaro.Analytics.IEngineTelemetryManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Analytics
{
    public interface IEngineTelemetryManager { }
}
