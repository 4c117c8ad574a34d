// Stand-in for Zaldaro.Axiom.Model.Case.Api.TypeId.Types.ScanArtifactHitTypeId, from an assembly that cannot be had here.
// A typed id: a GUID, compared by value.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.TypeId.Types
{
    public sealed class ScanArtifactHitTypeId : IEquatable<ScanArtifactHitTypeId>
    {
        /// <summary>The id that no record has.</summary>
        public static readonly ScanArtifactHitTypeId Empty = new ScanArtifactHitTypeId(Guid.Empty);

        public ScanArtifactHitTypeId(Guid value)
        {
            Value = value;
        }

        public Guid Value { get; }

        public bool Equals(ScanArtifactHitTypeId other)
        {
            return !ReferenceEquals(other, null) && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ScanArtifactHitTypeId);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>The id as it is written in the case database.</summary>
        public string ToDbString()
        {
            return Value.ToString("D");
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public static bool operator ==(ScanArtifactHitTypeId left, ScanArtifactHitTypeId right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(ScanArtifactHitTypeId left, ScanArtifactHitTypeId right)
        {
            return !(left == right);
        }
    }
}
