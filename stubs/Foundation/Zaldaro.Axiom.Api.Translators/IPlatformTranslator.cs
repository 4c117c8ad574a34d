// Stand-in for Zaldaro.Axiom.Api.Translators.IPlatformTranslator, from an assembly that cannot be had here.
// Translates the artifact API's platform ids to the engine's Platform and back.
using System;
using Zaldaro.Artifacts.Api.Engine;

namespace Zaldaro.Axiom.Api.Translators
{
    public interface IPlatformTranslator : IEngineTranslator<PlatformIds, Zaldaro.Axiom.Platform.Api.Platform>
    {
    }
}
