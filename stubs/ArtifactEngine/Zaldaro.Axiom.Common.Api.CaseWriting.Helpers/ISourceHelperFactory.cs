// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.ISourceHelperFactory, from an assembly that cannot be had here.
using System;
using Zaldaro.Manager;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public interface ISourceHelperFactory
    {
        ISourceHelper Create(IManagerProvider managerProvider);
    }
}
