// Stand-in for DiscUtils.Exceptions.MissingSegmentException, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Exceptions
{
    public class MissingSegmentException : Exception { }
}
