// Stand-in for DiscUtils.Exceptions.FileSystemExceptions.FilesystemOpenException, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Exceptions.FileSystemExceptions
{
    public class FilesystemOpenException : Exception { }
}
