// Stand-in for DiscUtils.IDiskModel, from an assembly that cannot be had here.
// The physical disks of an image (or of this machine), their volumes, and the file systems on those volumes.
using System.Collections.Generic;
using DiscUtils.DriveUtilities;
using Zaldaro.Io.Filesystems.Api;

namespace DiscUtils
{
    public interface IDiskModel
    {
        /// <summary>False when nothing could be read as a disk.</summary>
        bool IsValid { get; }

        IEnumerable<IPhysicalDrive> PhysicalDrives { get; }

        /// <summary>Volumes of each physical drive, by device id.</summary>
        IDictionary<int, IList<ILogicalVolumeInfo>> PhysicalDiskToLogicalVolumeMap { get; }

        /// <summary>Volumes that belong to no single physical drive.</summary>
        IEnumerable<ILogicalVolumeInfo> NotMappedLogicalVolumes { get; }

        IPhysicalDrive GetPhysicalDriveFromId(int deviceId);

        /// <summary>The disk of a device id; ArgumentException when there is none.</summary>
        IVirtualDisk GetPhysicalDiskModel(int deviceId);

        /// <summary>The volume of that identity, or null.</summary>
        ILogicalVolumeInfo GetVolumeInfo(string volumeId);

        /// <summary>The file systems detected on the volume of that identity.</summary>
        IEnumerable<FileSystemInfo> GetFileSystems(string volumeId);

        /// <summary>The label of the 1-based partition number on the drive, or an empty string.</summary>
        string GetPartitionLabelOf(IPhysicalDrive drive, int partitionNumber);

        /// <summary>A file system over the folder a drive letter is mounted at.</summary>
        IFileSystem OpenNativeFilesystemForDriveLetter(char driveLetter);
    }
}
