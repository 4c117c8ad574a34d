// Stand-in for Zaldaro.Artifacts.Api.Engine.Platforms, from an assembly that cannot be had here.
// The usual platform combinations.
using System;

namespace Zaldaro.Artifacts.Api.Engine
{
    public static class Platforms
    {
        public const PlatformIds None = PlatformIds.None;
        public const PlatformIds Computer = PlatformIds.Windows | PlatformIds.Mac | PlatformIds.Linux;
        public const PlatformIds Mobile = PlatformIds.Ios | PlatformIds.Android | PlatformIds.WindowsPhone | PlatformIds.BlackBerry | PlatformIds.Bada;
        public const PlatformIds All = Computer | Mobile | PlatformIds.LiveSystem | PlatformIds.Memory | PlatformIds.Cloud | PlatformIds.Vehicle;
    }
}
