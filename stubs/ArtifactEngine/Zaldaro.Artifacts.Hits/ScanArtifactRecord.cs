// Stand-in for Zaldaro.Artifacts.Hits.ScanArtifactRecord, from an assembly that cannot be had here.
// A stored hit and the record id of its artifact version (what a hit tag refers to).
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Artifacts.Hits
{
    public sealed class ScanArtifactRecord
    {
        public ScanArtifactRecord(ScanArtifactHitTypeId hitId, int artifactVersionRecordId)
        {
            HitId = hitId;
            ArtifactVersionRecordId = artifactVersionRecordId;
        }

        public ScanArtifactHitTypeId HitId { get; }

        public int ArtifactVersionRecordId { get; }

        /// <summary>The hit id, which is what a hit tag is stored against.</summary>
        public override string ToString() => HitId.ToString();
    }
}
