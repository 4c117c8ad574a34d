// Stand-in for Zaldaro.Axiom.Model.Case.Api.TypeId.Types.ScanTypeId, from an assembly that cannot be had here.
// A typed id: a GUID, compared by value; the default is the empty id.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.TypeId.Types
{
    public readonly struct ScanTypeId : IEquatable<ScanTypeId>
    {
        /// <summary>The id that no record has.</summary>
        public static readonly ScanTypeId Empty = default(ScanTypeId);

        public ScanTypeId(Guid value)
        {
            Value = value;
        }

        public Guid Value { get; }

        public bool Equals(ScanTypeId other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ScanTypeId other && Equals(other);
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
            return left.Equals(right);
        }

        public static bool operator !=(ScanTypeId left, ScanTypeId right)
        {
            return !left.Equals(right);
        }
    }
}
