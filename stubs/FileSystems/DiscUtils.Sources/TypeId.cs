// Stand-in for DiscUtils.Sources.TypeId, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Sources
{
    public enum TypeId { }
}
