// Stand-in for Zaldaro.Controls.Api.EvidenceAcquireResult, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Controls.Api
{
    /// <summary>
    /// Plain acquisition result data.
    /// </summary>
    public class EvidenceAcquireResult : IEvidenceAcquireResult
    {
        public EvidenceAcquireResult(Guid evidenceId, bool completedWithErrors, IEnumerable<IEvidenceSource> evidenceSources)
        {
            EvidenceId = evidenceId;
            CompletedWithErrors = completedWithErrors;
            EvidenceSources = (evidenceSources ?? Enumerable.Empty<IEvidenceSource>()).ToList();
        }

        public Guid EvidenceId { get; }

        public bool CompletedWithErrors { get; }

        public IEnumerable<IEvidenceSource> EvidenceSources { get; }
    }
}
