// Stand-in for DiscUtils.Sources.Attributes.UnixSourceAttributeTypes, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Sources.Attributes
{
    public enum UnixSourceAttributeTypes { }
}
