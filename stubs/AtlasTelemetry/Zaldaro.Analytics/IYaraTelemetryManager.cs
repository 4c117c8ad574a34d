// Stand-in for Zaldaro.Analytics.IYaraTelemetryManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Analytics
{
    public interface IYaraTelemetryManager { }
}
