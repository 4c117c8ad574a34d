// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.ArtifactVersionCacheFactory, from an assembly that cannot be had here.
// One cache per case store, so that every case-writing helper of a case finds the artifact versions the case writer made.
using System;
using System.Runtime.CompilerServices;
using Zaldaro.Data;
using Zaldaro.Manager;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public class ArtifactVersionCacheFactory : IArtifactVersionCacheFactory
    {
        private static readonly ConditionalWeakTable<IDataStore, ArtifactVersionCache> Caches = new ConditionalWeakTable<IDataStore, ArtifactVersionCache>();

        public IArtifactVersionCache Create(IDataStore dataStore, IManagerProvider managerProvider)
        {
            return dataStore == null
                ? new ArtifactVersionCache(dataStore, managerProvider)
                : Caches.GetValue(dataStore, store => new ArtifactVersionCache(store, managerProvider));
        }
    }
}
