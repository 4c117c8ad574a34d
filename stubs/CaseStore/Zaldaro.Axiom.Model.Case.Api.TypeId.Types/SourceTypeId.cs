// Stand-in for Zaldaro.Axiom.Model.Case.Api.TypeId.Types.SourceTypeId, from an assembly that cannot be had here.
// A typed id: a GUID, compared by value.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.TypeId.Types
{
    public sealed class SourceTypeId : IEquatable<SourceTypeId>
    {
        /// <summary>The id that no record has.</summary>
        public static readonly SourceTypeId Empty = new SourceTypeId(Guid.Empty);

        /// <summary>No id at all; the same value as Empty.</summary>
        public static readonly SourceTypeId Null = Empty;

        public SourceTypeId(Guid value)
        {
            Value = value;
        }

        public Guid Value { get; }

        public bool Equals(SourceTypeId other)
        {
            return !ReferenceEquals(other, null) && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SourceTypeId);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public static bool operator ==(SourceTypeId left, SourceTypeId right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(SourceTypeId left, SourceTypeId right)
        {
            return !(left == right);
        }
    }
}
