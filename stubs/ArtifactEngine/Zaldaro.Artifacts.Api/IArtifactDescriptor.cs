// Stand-in for Zaldaro.Artifacts.Api.IArtifactDescriptor, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api
{
    public interface IArtifactDescriptor { }
}
