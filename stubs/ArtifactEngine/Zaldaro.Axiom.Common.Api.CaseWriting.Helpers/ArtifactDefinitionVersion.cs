// Stand-in for Zaldaro.Axiom.Common.Api.CaseWriting.Helpers.ArtifactDefinitionVersion, from an assembly that cannot be had here.
// The case's record of one artifact version; equal when the version ids are.
using System;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;

namespace Zaldaro.Axiom.Common.Api.CaseWriting.Helpers
{
    public sealed class ArtifactDefinitionVersion : IArtifactDefinitionVersion, IEquatable<IArtifactDefinitionVersion>
    {
        public ArtifactDefinitionVersion(int artifactVersionRecordId, Guid artifactDefinitionVersionId, Guid artifactDefinitionId, Guid groupDefinitionId, int version, string name)
        {
            ArtifactVersionRecordId = artifactVersionRecordId;
            ArtifactDefinitionVersionId = artifactDefinitionVersionId;
            ArtifactDefinitionId = artifactDefinitionId;
            GroupDefinitionId = groupDefinitionId;
            Version = version;
            Name = name;
        }

        public int ArtifactVersionRecordId { get; }

        public Guid ArtifactDefinitionVersionId { get; }

        public Guid ArtifactDefinitionId { get; }

        public Guid GroupDefinitionId { get; }

        public int Version { get; }

        public string Name { get; }

        public bool Equals(IArtifactDefinitionVersion other)
        {
            return other is ArtifactDefinitionVersion version && version.ArtifactDefinitionVersionId == ArtifactDefinitionVersionId;
        }

        public override bool Equals(object obj) => Equals(obj as IArtifactDefinitionVersion);

        public override int GetHashCode() => ArtifactDefinitionVersionId.GetHashCode();

        public override string ToString() => Name;
    }
}
