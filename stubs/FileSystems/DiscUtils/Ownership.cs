// Stand-in for DiscUtils.Ownership, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public enum Ownership { None, Dispose }
}
