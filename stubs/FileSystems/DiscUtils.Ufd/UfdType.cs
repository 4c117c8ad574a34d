// Stand-in for DiscUtils.Ufd.UfdType, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Ufd
{
    public enum UfdType { }
}
