// Stand-in for Zaldaro.Axiom.Platform.Api.PlatformExtensions, from an assembly that cannot be had here.
// Tests and splits Platform masks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Axiom.Platform.Api
{
    public static class PlatformExtensions
    {
        private static readonly Platform[] SinglePlatforms = Enum.GetValues(typeof(Platform))
            .Cast<Platform>()
            .Where(IsSingleBit)
            .Distinct()
            .OrderBy(p => (int)p)
            .ToArray();

        /// <summary>True when the platform is not None and every one of its bits is in the mask.</summary>
        public static bool PlatformIsWithin(this Platform platform, Platform mask)
        {
            return platform != Platform.None && (platform & mask) == platform;
        }

        /// <summary>The single platforms (one bit each, no masks, no repeated aliases) that the mask contains.</summary>
        public static IEnumerable<Platform> ContainedPlatforms(this Platform mask)
        {
            return SinglePlatforms.Where(p => (mask & p) == p).ToList();
        }

        private static bool IsSingleBit(Platform platform)
        {
            var value = (int)platform;
            return value != 0 && (value & (value - 1)) == 0;
        }
    }
}
