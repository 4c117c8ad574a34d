// Stand-in for DiscUtils.Exceptions.FileSystemExceptions.FilesystemRootDirectoryException, from an assembly that cannot be had here.
// The root directory of a file system could not be read.
using System;

namespace DiscUtils.Exceptions.FileSystemExceptions
{
    public class FilesystemRootDirectoryException : FilesystemIOException
    {
        public FilesystemRootDirectoryException(string fileSystemName, Exception innerException = null)
            : base("Unable to read the root directory of the " + fileSystemName + " file system.", innerException)
        {
            FileSystemName = fileSystemName;
        }

        public string FileSystemName { get; }
    }
}
