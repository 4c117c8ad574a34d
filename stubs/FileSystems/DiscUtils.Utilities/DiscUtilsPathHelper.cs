// Stand-in for DiscUtils.Utilities.DiscUtilsPathHelper, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Utilities
{
    public enum DiscUtilsPathHelper { }
}
