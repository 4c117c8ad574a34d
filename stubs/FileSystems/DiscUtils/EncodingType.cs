// Stand-in for DiscUtils.EncodingType, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public class EncodingType { }
}
