// Stand-in for DiscUtils.Exceptions.FileSystemExceptions.FilesystemRetrievalException, from an assembly that cannot be had here.
// A file system of a volume could not be retrieved.
using System;

namespace DiscUtils.Exceptions.FileSystemExceptions
{
    public class FilesystemRetrievalException : FilesystemIOException
    {
        public FilesystemRetrievalException(int fileSystemId, string volumeId, string volumeName, Exception innerException = null)
            : base("File system " + fileSystemId + " of volume " + volumeName + " (" + volumeId + ") could not be retrieved.", innerException)
        {
            FileSystemId = fileSystemId;
            VolumeId = volumeId;
            VolumeName = volumeName;
        }

        public int FileSystemId { get; }

        public string VolumeId { get; }

        public string VolumeName { get; }
    }
}
