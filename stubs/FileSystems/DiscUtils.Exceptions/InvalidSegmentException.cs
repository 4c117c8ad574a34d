// Stand-in for DiscUtils.Exceptions.InvalidSegmentException, from an assembly that cannot be had here.
// A segment of an image could not be read as what it should be.
using System;

namespace DiscUtils.Exceptions
{
    public class InvalidSegmentException : Exception
    {
        public InvalidSegmentException(string message)
            : base(message)
        {
        }

        public InvalidSegmentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
