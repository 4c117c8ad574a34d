// Stand-in for Zaldaro.Manager.FileSystems.FileSystemDataLocalizer, from an assembly that cannot be had here.
using System;
using System.Globalization;

namespace Zaldaro.Manager.FileSystems
{
    /// <summary>Formats file-system data for one culture.</summary>
    public class FileSystemDataLocalizer
    {
        public FileSystemDataLocalizer(CultureInfo culture)
        {
            Culture = culture ?? throw new ArgumentNullException(nameof(culture));
        }

        public CultureInfo Culture { get; }
    }
}
