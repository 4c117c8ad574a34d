// Stand-in for Zaldaro.Axiom.Model.Case.Api.TypeId.Types.ScanArtifactHitTypeId, from an assembly that cannot be had here.
// A typed id: a GUID, compared by value; the default is the empty id.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.TypeId.Types
{
    public readonly struct ScanArtifactHitTypeId : IEquatable<ScanArtifactHitTypeId>
    {
        /// <summary>The id that no record has.</summary>
        public static readonly ScanArtifactHitTypeId Empty = default(ScanArtifactHitTypeId);

        public ScanArtifactHitTypeId(Guid value)
        {
            Value = value;
        }

        public Guid Value { get; }

        /// <summary>The id as it is written in the case database.</summary>
        public string ToDbString()
        {
            return Value.ToString("D");
        }

        public bool Equals(ScanArtifactHitTypeId other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ScanArtifactHitTypeId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public static bool operator ==(ScanArtifactHitTypeId left, ScanArtifactHitTypeId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ScanArtifactHitTypeId left, ScanArtifactHitTypeId right)
        {
            return !left.Equals(right);
        }
    }
}
