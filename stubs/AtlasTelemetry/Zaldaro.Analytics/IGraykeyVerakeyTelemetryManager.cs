// Stand-in for Zaldaro.Analytics.IGraykeyVerakeyTelemetryManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Analytics
{
    public interface IGraykeyVerakeyTelemetryManager
    {
        void NotifyScanComplete();
    }
}
