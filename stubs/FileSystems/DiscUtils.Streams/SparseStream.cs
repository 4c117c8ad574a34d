// Stand-in for DiscUtils.Streams.SparseStream, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Streams
{
    public class SparseStream { }
}
