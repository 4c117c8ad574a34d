// Stand-in for Zaldaro.Engine.ArtifactProcessing.EngineHit, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public class EngineHit { }
}
