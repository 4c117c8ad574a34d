// Stand-in for Zaldaro.Model.Case.ISourceEvidence, from an assembly that cannot be had here.
// An evidence record: a root source added to the case under an evidence number.
using System;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Model.Case
{
    public interface ISourceEvidence : IEquatable<ISourceEvidence>
    {
        Guid SourceEvidenceId { get; }

        SourceTypeId SourceId { get; }

        string EvidenceNumber { get; }

        string Location { get; }

        SearchingMode SearchMode { get; }
    }
}
