// Stand-in for Zaldaro.Controls.Api.IEvidenceAcquireResult, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Controls.Api
{
    /// <summary>
    /// What one acquisition of an evidence produced.
    /// </summary>
    public interface IEvidenceAcquireResult
    {
        Guid EvidenceId { get; }

        bool CompletedWithErrors { get; }

        IEnumerable<IEvidenceSource> EvidenceSources { get; }
    }
}
