// Stand-in for Zaldaro.Data.SQLite.HitLocationRecord, from an assembly that cannot be had here.
// A hit location row.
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
    internal sealed class HitLocationRecord : IHitLocation
    {
        public HitLocationRecord(ScanArtifactHitTypeId hitId, SourceTypeId sourceId)
        {
            HitId = hitId;
            SourceId = sourceId;
        }

        public ScanArtifactHitTypeId HitId { get; }

        public SourceTypeId SourceId { get; }
    }
}
