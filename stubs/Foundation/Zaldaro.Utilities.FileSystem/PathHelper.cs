// Stand-in for Zaldaro.Utilities.FileSystem.PathHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.FileSystem
{
    public static class PathHelper { }
}
