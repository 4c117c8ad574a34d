// Stand-in for DiscUtils.Exceptions.FileSystemExceptions.FilesystemRetrievalException, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Exceptions.FileSystemExceptions
{
    public class FilesystemRetrievalException : Exception { }
}
