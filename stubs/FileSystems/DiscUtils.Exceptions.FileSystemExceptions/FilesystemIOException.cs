// Stand-in for DiscUtils.Exceptions.FileSystemExceptions.FilesystemIOException, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Exceptions.FileSystemExceptions
{
    public class FilesystemIOException : Exception { }
}
