// Stand-in for Zaldaro.Data.SQLite.ScanRecord, from an assembly that cannot be had here.
// A scan row.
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
    internal sealed class ScanRecord : IScan
    {
        public ScanRecord(ScanTypeId scanId, Guid caseInfoId, Guid productConfigId, DateTime start, DateTime? end, ScanStatus status, string name, Guid scannedBy)
        {
            ScanId = scanId;
            CaseInfoId = caseInfoId;
            ProductConfigId = productConfigId;
            Start = start;
            End = end;
            Status = status;
            Name = name;
            ScannedBy = scannedBy;
        }

        public ScanTypeId ScanId { get; }

        public Guid CaseInfoId { get; }

        public Guid ProductConfigId { get; }

        public DateTime Start { get; }

        public DateTime? End { get; }

        public ScanStatus Status { get; }

        public string Name { get; }

        public Guid ScannedBy { get; }

        public bool Equals(IScan other) => other != null && other.ScanId == ScanId;

        public override bool Equals(object obj) => Equals(obj as IScan);

        public override int GetHashCode() => ScanId.GetHashCode();
    }
}
