// Stand-in for DiscUtils.Exceptions.MissingSegmentException, from an assembly that cannot be had here.
// A segment of an image (or an image a descriptor names) is missing.
using System;

namespace DiscUtils.Exceptions
{
    public class MissingSegmentException : Exception
    {
        public MissingSegmentException(string message)
            : base(message)
        {
        }

        public MissingSegmentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
