// Stand-in for Zaldaro.Axiom.Api.Translators.IEngineTranslator, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Api.Translators
{
    public interface IEngineTranslator<T1, T2> { }
}
