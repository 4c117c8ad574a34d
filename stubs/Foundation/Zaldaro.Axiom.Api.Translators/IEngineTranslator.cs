// Stand-in for Zaldaro.Axiom.Api.Translators.IEngineTranslator, from an assembly that cannot be had here.
// Translates between a type of an API (TApi) and the engine's own type (TEngine), both ways.
using System;

namespace Zaldaro.Axiom.Api.Translators
{
    public interface IEngineTranslator<TApi, TEngine>
    {
        TEngine ToEngineType(TApi value);

        TApi ToApiType(TEngine value);
    }
}
