// Stand-in for DiscUtils.DiskVolume, from an assembly that cannot be had here.
// A volume of a disk image: a region of the image file.
using Zaldaro.Io.Filesystems.Api;

namespace DiscUtils
{
    public sealed class DiskVolume : ILogicalVolumeInfo
    {
        private readonly DiskImage _disk;

        public DiskVolume(DiskImage disk, string identity, string descName, long offset, long length)
        {
            _disk = disk;
            Identity = identity;
            DescName = descName;
            Offset = offset;
            Length = length;
        }

        public string Identity { get; }

        public string DescName { get; }

        /// <summary>Where the volume starts in the image, in bytes.</summary>
        public long Offset { get; }

        public long Length { get; }

        public string DriveLetter => string.Empty;

        public Geometry PhysicalGeometry => _disk.Geometry;

        public IVirtualDisk Disk => _disk;

        public IContentProvider Content => new StreamContentProvider(() => new WindowStream(_disk.OpenRead(), Offset, Length), () => Length);

        public override string ToString() => DescName;
    }
}
