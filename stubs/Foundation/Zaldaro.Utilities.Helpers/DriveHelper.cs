// Stand-in for Zaldaro.Utilities.Helpers.DriveHelper, from an assembly that cannot be had here.
// Finds the drive (mount point, on this machine) that holds a path, through System.IO.DriveInfo.
using System;
using System.IO;
using System.Linq;

namespace Zaldaro.Utilities.Helpers
{
    public static class DriveHelper
    {
        /// <summary>The name of the drive or mount point holding the path; null when none is found.</summary>
        public static string GetDriveNameFromPath(string path)
        {
            return FindDrive(path)?.Name;
        }

        /// <summary>The kind of drive holding the path: Network for a UNC path, Unknown when none is found.</summary>
        public static DriveType GetDriveTypeOfPath(string path)
        {
            if (!string.IsNullOrEmpty(path) && (path.StartsWith(@"\\", StringComparison.Ordinal) || path.StartsWith("//", StringComparison.Ordinal)))
            {
                return DriveType.Network;
            }

            var drive = FindDrive(path);
            if (drive == null)
            {
                return DriveType.Unknown;
            }

            try
            {
                return drive.DriveType;
            }
            catch (IOException)
            {
                return DriveType.Unknown;
            }
        }

        private static DriveInfo FindDrive(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            string fullPath;
            try
            {
                fullPath = Path.GetFullPath(path);
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException || e is System.Security.SecurityException)
            {
                return null;
            }

            DriveInfo[] drives;
            try
            {
                drives = DriveInfo.GetDrives();
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }

            // The longest mount point that the path lies under (on Windows, the path's drive letter).
            var comparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return drives
                .Where(d => IsUnder(fullPath, d.Name, comparison))
                .OrderByDescending(d => d.Name.Length)
                .FirstOrDefault();
        }

        private static bool IsUnder(string path, string root, StringComparison comparison)
        {
            if (string.IsNullOrEmpty(root))
            {
                return false;
            }

            var trimmedRoot = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (trimmedRoot.Length == 0)
            {
                return true; // "/" holds every absolute path.
            }

            return path.Equals(trimmedRoot, comparison) ||
                   (path.StartsWith(trimmedRoot, comparison) &&
                    (path[trimmedRoot.Length] == Path.DirectorySeparatorChar || path[trimmedRoot.Length] == Path.AltDirectorySeparatorChar));
        }
    }
}
