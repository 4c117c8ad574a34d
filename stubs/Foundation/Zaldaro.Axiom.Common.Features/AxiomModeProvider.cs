// Stand-in for the mode provider of Zaldaro.Axiom.Common.Features, from an assembly that cannot be had here.
// A fixed mode chosen by the host: corporate, or else law enforcement.
using System;

namespace Zaldaro.Axiom.Common.Features
{
    public sealed class AxiomModeProvider : IAxiomModeProvider
    {
        private readonly bool _corporate;

        public AxiomModeProvider(bool corporate)
        {
            _corporate = corporate;
        }

        public bool IsAnyCorporateMode() => _corporate;

        public bool IsAnyLawEnforcementMode() => !_corporate;
    }
}
