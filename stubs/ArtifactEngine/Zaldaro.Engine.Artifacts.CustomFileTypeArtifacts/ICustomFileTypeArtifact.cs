// Stand-in for Zaldaro.Engine.Artifacts.CustomFileTypeArtifacts.ICustomFileTypeArtifact, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Artifacts.CustomFileTypeArtifacts
{
    public interface ICustomFileTypeArtifact { }
}
