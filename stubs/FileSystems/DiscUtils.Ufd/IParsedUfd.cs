// Stand-in for DiscUtils.Ufd.IParsedUfd, from an assembly that cannot be had here.
// A parsed UFD descriptor: its INI sections, and what its [Dumps] section names.
using System.Collections.Generic;

namespace DiscUtils.Ufd
{
    public interface IParsedUfd
    {
        /// <summary>The UFD file's own path.</summary>
        string FilePath { get; }

        UfdType UfdType { get; }

        /// <summary>Sections by name, each its keys and values (names and keys case-insensitive).</summary>
        IDictionary<string, IDictionary<string, string>> UfdData { get; }

        /// <summary>The keys of the [Dumps] section that name raw images, in order.</summary>
        IList<string> RawImages { get; }

        bool HasMultipleRawImages { get; }

        /// <summary>Full paths (beside the UFD file) of the image segments the [Dumps] section names, in order.</summary>
        IList<string> GetImageSegments();
    }
}
