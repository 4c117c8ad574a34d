// Stand-in for Zaldaro.Manager.IScannedHitFragmentFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IScannedHitFragmentFactory { }
}
