// Stand-in for Zaldaro.Io.Encryption.Api.Statistics.IRuntimeAttackStatistics, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api.Statistics
{
    /// <summary>
    /// Progress of a running attack.
    /// </summary>
    public interface IRuntimeAttackStatistics
    {
        /// <summary>
        /// From 0 to 1.
        /// </summary>
        double CompletionRatio { get; }
    }
}
