// Stand-in for Zaldaro.Manager.ScannedHit, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public class ScannedHit { }
}
