// Stand-in for Zaldaro.Artifacts.Api.Metadata.FieldCategoryId, from an assembly that cannot be had here.
// A fragment category: its id and its friendly id.
using System;

namespace Zaldaro.Artifacts.Api.Metadata
{
    public sealed class FieldCategoryId : IEquatable<FieldCategoryId>
    {
        public FieldCategoryId(Guid id, string friendlyId)
        {
            Id = id;
            FriendlyId = friendlyId;
        }

        public Guid Id { get; }

        public string FriendlyId { get; }

        public bool Equals(FieldCategoryId other) => !(other is null) && other.Id == Id;

        public override bool Equals(object obj) => Equals(obj as FieldCategoryId);

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => FriendlyId;
    }
}
