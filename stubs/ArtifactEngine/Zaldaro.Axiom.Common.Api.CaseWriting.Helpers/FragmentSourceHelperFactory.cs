// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.FragmentSourceHelperFactory, from an assembly that cannot be had here.
// Compiled once the case store (CaseStore) and search model (SearchModel) are merged: define CASE_WRITING_HELPERS or remove the #if.
#if CASE_WRITING_HELPERS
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
#endif
