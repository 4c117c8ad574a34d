// Stand-in for DiscUtils.IVolumeInfo, from an assembly that cannot be had here.
// A volume: a region of a disk, with its content.
using Zaldaro.Io.Filesystems.Api;

namespace DiscUtils
{
    public interface IVolumeInfo
    {
        /// <summary>An id unique within the disk model.</summary>
        string Identity { get; }

        string DescName { get; }

        long Length { get; }

        IContentProvider Content { get; }

        /// <summary>The geometry of the disk under the volume, or null.</summary>
        Geometry PhysicalGeometry { get; }

        /// <summary>The disk the volume is on, or null.</summary>
        IVirtualDisk Disk { get; }
    }
}
