// Stand-in for Zaldaro.Axiom.Model.Case.Api.TypeId.Types.SourceTypeId, from an assembly that cannot be had here.
// A typed id: a GUID, compared by value; the default is the empty id.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.TypeId.Types
{
    public readonly struct SourceTypeId : IEquatable<SourceTypeId>
    {
        /// <summary>The id that no record has.</summary>
        public static readonly SourceTypeId Empty = default(SourceTypeId);

        /// <summary>No id at all; the same value as Empty (and as default).</summary>
        public static readonly SourceTypeId Null = default(SourceTypeId);

        public SourceTypeId(Guid value)
        {
            Value = value;
        }

        public Guid Value { get; }

        public bool Equals(SourceTypeId other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is SourceTypeId other && Equals(other);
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
            return left.Equals(right);
        }

        public static bool operator !=(SourceTypeId left, SourceTypeId right)
        {
            return !left.Equals(right);
        }
    }
}
