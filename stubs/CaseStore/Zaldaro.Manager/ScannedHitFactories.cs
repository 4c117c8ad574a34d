// Stand-in for Zaldaro.Manager.ScannedHitFactories, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public class ScannedHitFactories { }
}
