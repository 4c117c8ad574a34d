// Stand-in for DiscUtils.DiskImage, from an assembly that cannot be had here.
// A raw disk image file of this machine as a disk; each stream is a new read of the file.
using System.IO;
using Zaldaro.Io.Filesystems.Api;

namespace DiscUtils
{
    public sealed class DiskImage : IVirtualDisk
    {
        public DiskImage(string path, bool isPartitioned, int bytesPerSector)
        {
            Path = path;
            IsPartitioned = isPartitioned;
            Geometry = new Geometry(bytesPerSector);
        }

        public string Path { get; }

        public string SystemId => Path;

        public bool IsPartitioned { get; }

        public Geometry Geometry { get; }

        public IContentProvider Content => new StreamContentProvider(OpenRead, () => new FileInfo(Path).Length);

        internal Stream OpenRead()
        {
            return new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 65536);
        }
    }
}
