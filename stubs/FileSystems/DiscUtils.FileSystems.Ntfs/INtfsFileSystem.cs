// Stand-in for DiscUtils.FileSystems.Ntfs.INtfsFileSystem, from an assembly that cannot be had here.
using System.Collections.Generic;

namespace DiscUtils.FileSystems.Ntfs
{
    public interface INtfsFileSystem : IFileSystem
    {
        /// <summary>Byte offset, within the volume, of a cluster.</summary>
        long ClusterToOffset(long cluster);

        IEnumerable<IDeletedFile> GetAllDeletedFiles();

        IDeletedFile GetDeletedFile(long id);
    }
}
