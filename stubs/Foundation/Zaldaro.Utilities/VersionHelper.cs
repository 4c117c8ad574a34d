// Stand-in for Zaldaro.Utilities.VersionHelper, from an assembly that cannot be had here.
// The version is that of the running program (the entry assembly, else this one).
using System;
using System.Reflection;

namespace Zaldaro.Utilities
{
    public class VersionHelper : IVersionHelper
    {
        /// <summary>Profiles with no version are taken as older than any released version.</summary>
        public string ProfilesIntroducedVersion => "0.0.0.0";

        public string GetPrintableCurrentVersion()
        {
            var assembly = Assembly.GetEntryAssembly() ?? typeof(VersionHelper).Assembly;
            var version = assembly.GetName().Version;
            return version != null ? version.ToString() : "0.0.0.0";
        }

        /// <summary>
        /// Compares dot-separated versions part by part: numerically where both parts are numbers,
        /// otherwise as ordinal text; a missing part counts as 0. Null or empty counts as oldest.
        /// </summary>
        public int CompareVersions(string a, string b)
        {
            if (string.IsNullOrWhiteSpace(a) || string.IsNullOrWhiteSpace(b))
            {
                return (string.IsNullOrWhiteSpace(a) ? 0 : 1) - (string.IsNullOrWhiteSpace(b) ? 0 : 1);
            }

            var partsA = a.Trim().Split('.');
            var partsB = b.Trim().Split('.');
            var count = Math.Max(partsA.Length, partsB.Length);
            for (var i = 0; i < count; i++)
            {
                var partA = i < partsA.Length ? partsA[i].Trim() : "0";
                var partB = i < partsB.Length ? partsB[i].Trim() : "0";
                int cmp;
                if (long.TryParse(partA, out var numberA) && long.TryParse(partB, out var numberB))
                {
                    cmp = numberA.CompareTo(numberB);
                }
                else
                {
                    cmp = string.CompareOrdinal(partA, partB);
                }

                if (cmp != 0)
                {
                    return Math.Sign(cmp);
                }
            }

            return 0;
        }
    }
}
