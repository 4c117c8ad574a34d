// Stand-in for Zaldaro.Common.Interfaces.IVerifiedImageSummary, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;

namespace Zaldaro.Common.Interfaces
{
    /// <summary>
    /// The verification of an image: when it ran (UTC), the results per file and the overall outcome.
    /// </summary>
    public interface IVerifiedImageSummary
    {
        string EvidenceNumber { get; set; }

        string ImagePath { get; }

        DateTime StartDateTime { get; }

        DateTime EndDateTime { get; }

        IReadOnlyCollection<IVerifiedImageResults> ImageResults { get; }

        bool Verified { get; }
    }
}
