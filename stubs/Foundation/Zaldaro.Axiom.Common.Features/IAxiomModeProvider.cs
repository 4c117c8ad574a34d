// Stand-in for Zaldaro.Axiom.Common.Features.IAxiomModeProvider, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Features
{
    public interface IAxiomModeProvider { }
}
