// Stand-in for Zaldaro.Artifacts.Api.Engine.PlatformIds, from an assembly that cannot be had here.
// Flags: the platforms an artifact, hunter or searchable source belongs to.
using System;

namespace Zaldaro.Artifacts.Api.Engine
{
    [Flags]
    public enum PlatformIds : long
    {
        None = 0,
        Windows = 1 << 0,
        Mac = 1 << 1,
        Linux = 1 << 2,
        Ios = 1 << 3,
        Android = 1 << 4,
        WindowsPhone = 1 << 5,
        BlackBerry = 1 << 6,
        Bada = 1 << 7,
        LiveSystem = 1 << 8,
        Memory = 1 << 9,
        Cloud = 1 << 10,
        Vehicle = 1 << 11,
    }
}
