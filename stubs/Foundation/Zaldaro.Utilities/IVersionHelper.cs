// Stand-in for Zaldaro.Utilities.IVersionHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities
{
    public interface IVersionHelper
    {
        /// <summary>The version of the running program, as text (for example "1.2.3.4").</summary>
        string GetPrintableCurrentVersion();

        /// <summary>Negative when a is older than b, 0 when equal, positive when newer.</summary>
        int CompareVersions(string a, string b);

        /// <summary>The version assumed for an artifact profile that names none.</summary>
        string ProfilesIntroducedVersion { get; }
    }
}
