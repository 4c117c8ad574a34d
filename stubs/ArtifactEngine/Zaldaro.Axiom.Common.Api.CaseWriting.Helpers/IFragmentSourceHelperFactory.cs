// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.IFragmentSourceHelperFactory, from an assembly that cannot be had here.
using System;
using Zaldaro.Axiom.Common.Api.Sources;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public interface IFragmentSourceHelperFactory
    {
        IFragmentSourceHelper Create(ISourceHelper sourceHelper, ISourceKeyGenerator sourceKeyGenerator);
    }
}
