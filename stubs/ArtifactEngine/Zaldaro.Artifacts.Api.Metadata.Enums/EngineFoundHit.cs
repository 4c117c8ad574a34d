// Stand-in for Zaldaro.Artifacts.Api.Metadata.Enums.EngineFoundHit, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Metadata.Enums
{
    public class EngineFoundHit { }
}
