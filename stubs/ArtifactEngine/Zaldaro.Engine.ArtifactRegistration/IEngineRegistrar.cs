// Stand-in for Zaldaro.Engine.ArtifactRegistration.IEngineRegistrar, from an assembly that cannot be had here.
// The engine's registrar: which artifacts a hunter belongs to.
using System;
using System.Collections.Generic;
using Zaldaro.Artifacts.Api;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Hunters;

namespace Zaldaro.Engine.ArtifactRegistration
{
    public interface IEngineRegistrar : IRegistrar
    {
        IEnumerable<IArtifact> GetArtifactsByHunter(IHunter hunter);

        IEnumerable<IArtifact> GetArtifactsByHunterType(Type hunterType);
    }
}
