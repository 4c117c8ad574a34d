// Stand-in for Zaldaro.Manager.Helpers.SourceDataPackageFetcher, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager.Helpers
{
    /// <summary>Gathers the data of a source for tag syncing (which does not run here).</summary>
    public class SourceDataPackageFetcher
    {
        public SourceDataPackageFetcher(EvidenceNumberFactory evidenceNumberFactory)
        {
            EvidenceNumberFactory = evidenceNumberFactory ?? throw new ArgumentNullException(nameof(evidenceNumberFactory));
        }

        public EvidenceNumberFactory EvidenceNumberFactory { get; }
    }
}
