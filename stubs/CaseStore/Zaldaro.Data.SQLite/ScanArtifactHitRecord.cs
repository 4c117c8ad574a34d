// Stand-in for Zaldaro.Data.SQLite.ScanArtifactHitRecord, from an assembly that cannot be had here.
// A hit row.
using System;
using Zaldaro.Axiom.Model.Case.Api.Artifacts;
using Zaldaro.Axiom.Model.Case.Api.Hits;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.Tags;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Manager;
using Zaldaro.Model.Case;

namespace Zaldaro.Data.SQLite
{
    internal sealed class ScanArtifactHitRecord : IScanArtifactHit
    {
        public ScanArtifactHitRecord(ScanArtifactHitTypeId hitId, ScanTypeId scanId)
        {
            HitId = hitId;
            ScanId = scanId;
        }

        public ScanArtifactHitTypeId HitId { get; }

        public ScanTypeId ScanId { get; }
    }
}
