// Stand-in for Zaldaro.Artifacts.Api.Descriptors.ArtifactGroups, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Descriptors
{
    public enum ArtifactGroups { }
}
