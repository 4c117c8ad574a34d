// Stand-in for the image file extension manager of Zaldaro.Engine.ImageFileSupport: decides by file extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Zaldaro.Engine.ImageFileSupport
{
    public class ImageFileExtensionManager : IImageFileExtensionManager
    {
        private readonly HashSet<string> _logicalImageExtensions;

        /// <summary>Zip archives are the logical images the stand-in file systems open.</summary>
        public ImageFileExtensionManager()
            : this(new[] { ".zip" })
        {
        }

        /// <param name="logicalImageExtensions">Extensions with the dot, for example ".zip".</param>
        public ImageFileExtensionManager(IEnumerable<string> logicalImageExtensions)
        {
            _logicalImageExtensions = new HashSet<string>(
                (logicalImageExtensions ?? Enumerable.Empty<string>()).Select(e => e.StartsWith(".") ? e : "." + e),
                StringComparer.OrdinalIgnoreCase);
        }

        public bool IsSupportedLogicalImage(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            return _logicalImageExtensions.Contains(Path.GetExtension(path.Trim()));
        }
    }
}
