// Stand-in for DiscUtils.Exceptions.SourceUnavailableException, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Exceptions
{
    public class SourceUnavailableException : Exception { }
}
