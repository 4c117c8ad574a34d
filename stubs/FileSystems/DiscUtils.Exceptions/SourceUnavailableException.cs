// Stand-in for DiscUtils.Exceptions.SourceUnavailableException, from an assembly that cannot be had here.
// A source (disk, volume, image) cannot be reached.
using System;

namespace DiscUtils.Exceptions
{
    public class SourceUnavailableException : Exception
    {
        public SourceUnavailableException(string message)
            : base(message)
        {
        }

        public SourceUnavailableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
