// Stand-in for Zaldaro.Axiom.Common.Features.IAxiomModeProvider, from an assembly that cannot be had here.
// Which edition the product runs as: corporate or law enforcement.
using System;

namespace Zaldaro.Axiom.Common.Features
{
    public interface IAxiomModeProvider
    {
        bool IsAnyCorporateMode();

        bool IsAnyLawEnforcementMode();
    }
}
