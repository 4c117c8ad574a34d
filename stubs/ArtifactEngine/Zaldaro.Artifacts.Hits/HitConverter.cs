// Stand-in for Zaldaro.Artifacts.Hits.HitConverter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Hits
{
    public enum HitConverter { }
}
