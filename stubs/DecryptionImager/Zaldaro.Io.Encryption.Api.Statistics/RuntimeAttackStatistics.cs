// Stand-in for Zaldaro.Io.Encryption.Api.Statistics.RuntimeAttackStatistics, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Encryption.Api.Statistics
{
    /// <summary>
    /// A progress report of a running attack.
    /// </summary>
    public class RuntimeAttackStatistics : IRuntimeAttackStatistics
    {
        public RuntimeAttackStatistics(double completionRatio)
        {
            CompletionRatio = Math.Max(0, Math.Min(1, completionRatio));
        }

        public double CompletionRatio { get; }
    }
}
