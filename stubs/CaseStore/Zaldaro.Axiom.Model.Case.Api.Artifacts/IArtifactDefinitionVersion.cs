// Stand-in for Zaldaro.Axiom.Model.Case.Api.Artifacts.IArtifactDefinitionVersion, from an assembly that cannot be had here.
// One version of an artifact definition, as recorded in the case.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.Artifacts
{
    public interface IArtifactDefinitionVersion : IEquatable<IArtifactDefinitionVersion>
    {
        int ArtifactVersionRecordId { get; }

        Guid ArtifactDefinitionVersionId { get; }

        Guid ArtifactDefinitionId { get; }

        Guid GroupDefinitionId { get; }

        int Version { get; }

        string Name { get; }
    }
}
