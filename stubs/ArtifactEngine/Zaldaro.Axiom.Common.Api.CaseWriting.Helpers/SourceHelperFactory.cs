// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.SourceHelperFactory, from an assembly that cannot be had here.
// Compiled once the case store (CaseStore family) is merged: define CASE_WRITING_HELPERS or remove the #if.
#if CASE_WRITING_HELPERS
using System;
using Zaldaro.Manager;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public class SourceHelperFactory : ISourceHelperFactory
    {
        public ISourceHelper Create(IManagerProvider managerProvider)
        {
            return new SourceHelper(managerProvider);
        }
    }
}
#endif
