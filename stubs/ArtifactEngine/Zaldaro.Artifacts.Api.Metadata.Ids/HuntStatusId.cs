// Stand-in for Zaldaro.Artifacts.Api.Metadata.Ids.HuntStatusId, from an assembly that cannot be had here.
// Identifies a status a hunter reports after parsing a file (value equality on the id).
using System;

namespace Zaldaro.Artifacts.Api.Metadata.Ids
{
    public sealed class HuntStatusId : IEquatable<HuntStatusId>
    {
        public HuntStatusId(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public Guid Id { get; }

        public string Name { get; }

        public bool Equals(HuntStatusId other) => !(other is null) && other.Id == Id;

        public override bool Equals(object obj) => Equals(obj as HuntStatusId);

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Name;
    }
}
