// Stand-in for Zaldaro.Engine.ArtifactRegistration.IEngineRegistrar, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.ArtifactRegistration
{
    public interface IEngineRegistrar { }
}
