// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.IArtifactVersionCache, from an assembly that cannot be had here.
// The case's artifact version record of each engine artifact, created on first use and cached.
using System;
using Zaldaro.Artifacts.Api.Metadata;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Manager;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public interface IArtifactVersionCache
    {
        /// <summary>The artifact's version record, added to the case for the product when missing.</summary>
        IArtifactDefinitionVersion GetCaseArtifactVersion(IArtifactMetadata artifact, IProductConfig productConfig);

        /// <summary>The artifact's version record when the cache already holds it.</summary>
        bool GetCaseArtifactVersion(IArtifactMetadata artifact, out IArtifactDefinitionVersion artifactVersion);
    }
}
