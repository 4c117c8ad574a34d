// Stand-in for DiscUtils.Sources.UnixHelper, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Sources
{
    public enum UnixHelper { }
}
