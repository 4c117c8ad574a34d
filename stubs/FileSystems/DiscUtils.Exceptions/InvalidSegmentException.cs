// Stand-in for DiscUtils.Exceptions.InvalidSegmentException, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Exceptions
{
    public class InvalidSegmentException : Exception { }
}
