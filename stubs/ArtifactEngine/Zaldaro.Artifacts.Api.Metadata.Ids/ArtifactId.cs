// Stand-in for Zaldaro.Artifacts.Api.Metadata.Ids.ArtifactId, from an assembly that cannot be had here.
// A typed id (artifact version, descriptor, application): a Guid with value equality.
using System;

namespace Zaldaro.Artifacts.Api.Metadata.Ids
{
    public sealed class ArtifactId : IEquatable<ArtifactId>
    {
        public ArtifactId(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        public bool Equals(ArtifactId other) => !(other is null) && other.Id == Id;

        public override bool Equals(object obj) => Equals(obj as ArtifactId);

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Id.ToString();

        public static bool operator ==(ArtifactId left, ArtifactId right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(ArtifactId left, ArtifactId right) => !(left == right);

        /// <summary>The Guid, for stores that keep the plain id (Guid.Empty for null).</summary>
        public static implicit operator Guid(ArtifactId id) => id?.Id ?? Guid.Empty;
    }
}
