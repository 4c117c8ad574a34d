// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.IArtifactVersionCacheFactory, from an assembly that cannot be had here.
using System;
using Zaldaro.Data;
using Zaldaro.Manager;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public interface IArtifactVersionCacheFactory
    {
        IArtifactVersionCache Create(IDataStore dataStore, IManagerProvider managerProvider);
    }
}
