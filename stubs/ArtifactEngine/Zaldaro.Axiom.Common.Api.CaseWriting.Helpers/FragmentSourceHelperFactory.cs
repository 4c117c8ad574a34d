// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.FragmentSourceHelperFactory, from an assembly that cannot be had here.
using System;
using Zaldaro.Axiom.Common.Api.Sources;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public class FragmentSourceHelperFactory : IFragmentSourceHelperFactory
    {
        public IFragmentSourceHelper Create(ISourceHelper sourceHelper, ISourceKeyGenerator sourceKeyGenerator)
        {
            return new FragmentSourceHelper(sourceHelper, sourceKeyGenerator);
        }
    }
}
