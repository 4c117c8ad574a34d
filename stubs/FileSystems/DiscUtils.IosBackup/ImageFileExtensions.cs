// Stand-in for DiscUtils.IosBackup.ImageFileExtensions, from an assembly that cannot be had here.
// The file extensions of the images the stand-ins open.
using System;
using System.IO;
using System.Linq;

namespace DiscUtils.IosBackup
{
    public static class ImageFileExtensions
    {
        /// <summary>Logical images: containers of files (zip archives, which LogicalImageFileSystemFactory opens).</summary>
        public static readonly string[] LogicalImageExtensions = { ".zip" };

        public static bool IsSupportedLogicalImage(string path)
        {
            var extension = string.IsNullOrEmpty(path) ? null : Path.GetExtension(path);
            return !string.IsNullOrEmpty(extension) && LogicalImageExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase);
        }
    }
}
