using System;
using System.IO;

namespace Zaldaro.Engine.Common.Utilities.Networking
{
    /// <summary>
    /// Contains methods for determining whether a given file or folder
    /// path is to a network resource.
    /// </summary>
    public static class NetworkPathHelper
    {
        #region public methods
        /// <summary>
        /// Determines whether the given path refers to a file or folder on a network
        /// share.
        /// </summary>
        /// <param name="path">The complete file path to be examined.</param>
        /// <returns><c>true</c> if the path refers to a networked file or folder; otherwise <c>false</c>.</returns>
        public static bool IsNetworkPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.StartsWith("."))
            {
                return false;
            }

            if (path.StartsWith("/") || path.StartsWith("\\"))
            {
                // Uri cannot parse some strings, such as a lone "/" or "\".
                Uri uri;
                return Uri.TryCreate(path, UriKind.Absolute, out uri) && uri.IsUnc;
            }
            else if (!Path.IsPathRooted(path))
            {
                return false;
            }
            else
            {
                // DriveInfo here can also report a mapped drive letter, such as "Z:\", as Network.
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(path));
                return drive.DriveType == DriveType.Network;
            }
        }
        #endregion
    }
}
