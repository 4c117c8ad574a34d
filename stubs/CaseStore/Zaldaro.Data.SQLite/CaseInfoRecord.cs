// Stand-in for Zaldaro.Data.SQLite.CaseInfoRecord, from an assembly that cannot be had here.
// A case row.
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
    internal sealed class CaseInfoRecord : ICaseInfo
    {
        public CaseInfoRecord(Guid caseInfoId, string number, string name, DateTime createdOn, Guid createdBy, DateTime? deletedOn, Guid? deletedBy, bool isDeleted)
        {
            CaseInfoId = caseInfoId;
            Number = number;
            Name = name;
            CreatedOn = createdOn;
            CreatedBy = createdBy;
            DeletedOn = deletedOn;
            DeletedBy = deletedBy;
            IsDeleted = isDeleted;
        }

        public Guid CaseInfoId { get; }

        public string Number { get; }

        public string Name { get; }

        public DateTime CreatedOn { get; }

        public Guid CreatedBy { get; }

        public DateTime? DeletedOn { get; }

        public Guid? DeletedBy { get; }

        public bool IsDeleted { get; }

        public bool Equals(ICaseInfo other) => other != null && other.CaseInfoId == CaseInfoId;

        public override bool Equals(object obj) => Equals(obj as ICaseInfo);

        public override int GetHashCode() => CaseInfoId.GetHashCode();
    }
}
