// Stand-in for Zaldaro.Data.SQLite.SourceEvidenceRecord, from an assembly that cannot be had here.
// An evidence row.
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
    internal sealed class SourceEvidenceRecord : ISourceEvidence
    {
        public SourceEvidenceRecord(Guid sourceEvidenceId, SourceTypeId sourceId, string evidenceNumber, string location, SearchingMode searchMode)
        {
            SourceEvidenceId = sourceEvidenceId;
            SourceId = sourceId;
            EvidenceNumber = evidenceNumber;
            Location = location;
            SearchMode = searchMode;
        }

        public Guid SourceEvidenceId { get; }

        public SourceTypeId SourceId { get; }

        public string EvidenceNumber { get; }

        public string Location { get; }

        public SearchingMode SearchMode { get; }

        public bool Equals(ISourceEvidence other) => other != null && other.SourceEvidenceId == SourceEvidenceId;

        public override bool Equals(object obj) => Equals(obj as ISourceEvidence);

        public override int GetHashCode() => SourceEvidenceId.GetHashCode();
    }
}
