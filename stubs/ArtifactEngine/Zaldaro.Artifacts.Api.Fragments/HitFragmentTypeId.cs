// Stand-in for Zaldaro.Artifacts.Api.Fragments.HitFragmentTypeId, from an assembly that cannot be had here.
// The id of a stored hit fragment (value equality on the Guid).
using System;

namespace Zaldaro.Artifacts.Api.Fragments
{
    public sealed class HitFragmentTypeId : IEquatable<HitFragmentTypeId>
    {
        public HitFragmentTypeId(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        public bool Equals(HitFragmentTypeId other) => !(other is null) && other.Id == Id;

        public override bool Equals(object obj) => Equals(obj as HitFragmentTypeId);

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Id.ToString();
    }
}
