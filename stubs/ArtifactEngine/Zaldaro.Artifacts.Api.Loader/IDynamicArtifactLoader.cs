// Stand-in for Zaldaro.Artifacts.Api.Loader.IDynamicArtifactLoader, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Loader
{
    public interface IDynamicArtifactLoader { }
}
