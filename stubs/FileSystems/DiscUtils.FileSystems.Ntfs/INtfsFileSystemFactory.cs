// Stand-in for DiscUtils.FileSystems.Ntfs.INtfsFileSystemFactory, from an assembly that cannot be had here.
using System.Collections.Generic;

namespace DiscUtils.FileSystems.Ntfs
{
    public interface INtfsFileSystemFactory
    {
        /// <summary>The NTFS file systems found on the content (none or one).</summary>
        IEnumerable<ContentFileSystemInfo> Detect(IContentProvider content);
    }
}
