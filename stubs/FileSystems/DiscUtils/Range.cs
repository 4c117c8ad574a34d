// Stand-in for DiscUtils.Range, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public class Range<T1, T2> { }
}
