// Stand-in for Zaldaro.Manager.IScannedHitFragment, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IScannedHitFragment { }
}
