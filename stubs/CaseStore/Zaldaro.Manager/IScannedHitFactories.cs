// Stand-in for Zaldaro.Manager.IScannedHitFactories, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IScannedHitFactories { }
}
