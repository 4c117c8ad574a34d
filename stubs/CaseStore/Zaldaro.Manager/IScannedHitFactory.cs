// Stand-in for Zaldaro.Manager.IScannedHitFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IScannedHitFactory { }
}
