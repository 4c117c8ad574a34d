// Stand-in for Zaldaro.Io.Filesystems.Api.IVirtualDisk, from an assembly that cannot be had here.
// A disk (an image file of this machine, read as a raw disk).
using DiscUtils;

namespace Zaldaro.Io.Filesystems.Api
{
    public interface IVirtualDisk
    {
        /// <summary>An id of the disk: the image path, or the drive's device name.</summary>
        string SystemId { get; }

        IContentProvider Content { get; }

        /// <summary>True when the disk holds a partition table (MBR or GPT).</summary>
        bool IsPartitioned { get; }
    }
}
