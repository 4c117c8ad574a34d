// Stand-in for Zaldaro.Axiom.Api.Translators.IPlatformTranslator, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Api.Translators
{
    public interface IPlatformTranslator { }
}
