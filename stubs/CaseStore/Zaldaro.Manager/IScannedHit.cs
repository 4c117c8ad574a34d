// Stand-in for Zaldaro.Manager.IScannedHit, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IScannedHit { }
}
