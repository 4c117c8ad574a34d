// Stand-in for DiscUtils.Sources.Attributes.DataStream, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Sources.Attributes
{
    public class DataStream { }
}
