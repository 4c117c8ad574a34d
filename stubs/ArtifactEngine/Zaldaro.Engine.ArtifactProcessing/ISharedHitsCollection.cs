// Stand-in for Zaldaro.Engine.ArtifactProcessing.ISharedHitsCollection, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.ArtifactProcessing
{
    public interface ISharedHitsCollection { }
}
