// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.ArtifactVersionCacheFactory, from an assembly that cannot be had here.
// Compiled once the case store (CaseStore family) is merged: define CASE_WRITING_HELPERS or remove the #if.
#if CASE_WRITING_HELPERS
using System;
using Zaldaro.Data;
using Zaldaro.Manager;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public class ArtifactVersionCacheFactory : IArtifactVersionCacheFactory
    {
        public IArtifactVersionCache Create(IDataStore dataStore, IManagerProvider managerProvider)
        {
            return new ArtifactVersionCache(dataStore, managerProvider);
        }
    }
}
#endif
