// Stand-in for Zaldaro.Artifacts.Api.Descriptors.IArtifactDescriptor, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Descriptors
{
    public interface IArtifactDescriptor { }
}
