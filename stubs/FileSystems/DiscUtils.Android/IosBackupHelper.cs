// Stand-in for DiscUtils.Android.IosBackupHelper, from an assembly that cannot be had here.
using System.Collections.Generic;
using System.Linq;

namespace DiscUtils.Android
{
    public static class IosBackupHelper
    {
        private const int MaximumDepth = 3;

        /// <summary>The path of the first folder (root first, then up to three levels down) that holds an iTunes backup's manifest; null if none.</summary>
        public static string GetBackupFolderPath(IFileSystem fileSystem)
        {
            if (fileSystem == null)
            {
                return null;
            }

            var level = new List<string> { string.Empty };
            for (int depth = 0; depth <= MaximumDepth && level.Count > 0; depth++)
            {
                var next = new List<string>();
                foreach (var path in level)
                {
                    var directory = fileSystem.GetDirectory(path);
                    if (directory == null)
                    {
                        continue;
                    }

                    if (directory.GetChildFile("Manifest.db") != null || directory.GetChildFile("Manifest.plist") != null)
                    {
                        return path;
                    }

                    next.AddRange(fileSystem.GetDirectories(path));
                }

                level = next.OrderBy(p => p, System.StringComparer.Ordinal).ToList();
            }

            return null;
        }
    }
}
