// Stand-in for Zaldaro.Volatility.Models.MemoryProfileExtensions, from an assembly that cannot be had here.
using System;
using System.Linq;

namespace Zaldaro.Volatility.Models
{
    public static class MemoryProfileExtensions
    {
        /// <summary>The raw setting that marks a profile as the recommended one.</summary>
        public const string RecommendedKey = "Recommended";

        /// <summary>True when the profile's raw settings mark it recommended (a "Recommended" value of true).</summary>
        public static bool IsRecommended(this IMemoryProfile memoryProfile)
        {
            if (memoryProfile?.RawValues == null)
            {
                return false;
            }

            var entry = memoryProfile.RawValues.FirstOrDefault(kv => string.Equals(kv.Key, RecommendedKey, StringComparison.OrdinalIgnoreCase));
            return entry.Value != null && entry.Value.Any(v => bool.TryParse(v, out var recommended) && recommended);
        }
    }
}
