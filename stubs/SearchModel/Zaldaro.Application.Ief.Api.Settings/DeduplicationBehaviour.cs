// Stand-in for Zaldaro.Application.Ief.Api.Settings.DeduplicationBehaviour, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Api.Settings
{
    /// <summary>How an artifact's hits are deduplicated.</summary>
    public enum DeduplicationBehaviour
    {
        AllArtifacts,
        PerArtifact,
        SpecialDedupingBehaviour
    }
}
