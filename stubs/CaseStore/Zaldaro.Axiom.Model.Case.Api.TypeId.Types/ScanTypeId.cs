// Stand-in for Zaldaro.Axiom.Model.Case.Api.TypeId.Types.ScanTypeId, from an assembly that cannot be had here.
// A typed id: a GUID, compared by value.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.TypeId.Types
{
    public sealed class ScanTypeId : IEquatable<ScanTypeId>
    {
        /// <summary>The id that no record has.</summary>
        public static readonly ScanTypeId Empty = new ScanTypeId(Guid.Empty);

        public ScanTypeId(Guid value)
        {
            Value = value;
        }

        public Guid Value { get; }

        public bool Equals(ScanTypeId other)
        {
            return !ReferenceEquals(other, null) && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ScanTypeId);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public static bool operator ==(ScanTypeId left, ScanTypeId right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(ScanTypeId left, ScanTypeId right)
        {
            return !(left == right);
        }
    }
}
