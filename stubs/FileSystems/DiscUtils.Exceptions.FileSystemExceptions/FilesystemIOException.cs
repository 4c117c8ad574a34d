// Stand-in for DiscUtils.Exceptions.FileSystemExceptions.FilesystemIOException, from an assembly that cannot be had here.
// Base of the errors met opening or reading a file system.
using System;
using System.IO;

namespace DiscUtils.Exceptions.FileSystemExceptions
{
    public class FilesystemIOException : IOException
    {
        public FilesystemIOException(string message)
            : base(message)
        {
        }

        public FilesystemIOException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
