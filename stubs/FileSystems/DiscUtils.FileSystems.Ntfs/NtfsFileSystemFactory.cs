// Stand-in for DiscUtils.FileSystems.Ntfs.NtfsFileSystemFactory, from an assembly that cannot be had here.
using System.Collections.Generic;

namespace DiscUtils.FileSystems.Ntfs
{
    public class NtfsFileSystemFactory : INtfsFileSystemFactory
    {
        public IEnumerable<ContentFileSystemInfo> Detect(IContentProvider content)
        {
            using (var stream = content.GetStream())
            {
                if (!NtfsFileSystem.Detect(stream))
                {
                    return new ContentFileSystemInfo[0];
                }
            }

            return new[]
            {
                new ContentFileSystemInfo("NTFS", "Microsoft NTFS", c => NtfsFileSystem.Open(c.GetStream(), true)),
            };
        }
    }
}
