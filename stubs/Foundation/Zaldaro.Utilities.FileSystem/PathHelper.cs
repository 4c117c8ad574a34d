// Stand-in for Zaldaro.Utilities.FileSystem.PathHelper, from an assembly that cannot be had here.
// The same path rules as Zaldaro.Utilities.Helpers.PathHelper, for the members src calls here.
using System;

namespace Zaldaro.Utilities.FileSystem
{
    public static class PathHelper
    {
        /// <summary>See Zaldaro.Utilities.Helpers.PathHelper.SimpleMakeRelativePath.</summary>
        public static string SimpleMakeRelativePath(string path, string baseDirectory)
        {
            return Zaldaro.Utilities.Helpers.PathHelper.SimpleMakeRelativePath(path, baseDirectory);
        }

        /// <summary>See Zaldaro.Utilities.Helpers.PathHelper.CombinePaths.</summary>
        public static string CombinePaths(string first, string second)
        {
            return Zaldaro.Utilities.Helpers.PathHelper.CombinePaths(first, second);
        }

        /// <summary>See Zaldaro.Utilities.Helpers.PathHelper.RemoveBase.</summary>
        public static string RemoveBase(string path)
        {
            return Zaldaro.Utilities.Helpers.PathHelper.RemoveBase(path);
        }
    }
}
