// Stand-in for Zaldaro.Artifacts.Api.Hits.HitStatus, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Hits
{
    public enum HitStatus { }
}
