// Stand-in for DiscUtils.Exceptions.FileSystemExceptions.FilesystemRootDirectoryException, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Exceptions.FileSystemExceptions
{
    public class FilesystemRootDirectoryException : Exception { }
}
