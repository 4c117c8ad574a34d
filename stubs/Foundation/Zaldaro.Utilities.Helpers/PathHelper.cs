// Stand-in for Zaldaro.Utilities.Helpers.PathHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Helpers
{
    public static class PathHelper { }
}
