// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.SourceHelperFactory, from an assembly that cannot be had here.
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
