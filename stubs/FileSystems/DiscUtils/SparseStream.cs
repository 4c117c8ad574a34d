// Stand-in for DiscUtils.SparseStream, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public class SparseStream { }
}
