// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.ArtifactVersionCacheFactory, from an assembly that cannot be had here.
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
