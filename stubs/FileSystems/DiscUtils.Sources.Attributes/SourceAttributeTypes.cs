// Stand-in for DiscUtils.Sources.Attributes.SourceAttributeTypes, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Sources.Attributes
{
    public enum SourceAttributeTypes { }
}
