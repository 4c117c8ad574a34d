using DiscUtils;
using DiscUtils.DotNetWrapper;
using DiscUtils.DriveUtilities;
using DiscUtils.FileSystems;
using DiscUtils.Lvm;
using DiscUtils.Utilities;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Logging;
using Zaldaro.Utilities.Exceptions;
using System;

namespace Zaldaro.Engine.Common.SearchDefinitions
{
    /// <summary>
    /// Helper methods for constructing search locations for a top-level location.
    /// </summary>
    /// <remarks>
    /// These are free-standing methods, not part of a service, because this code is esoteric and 
    /// used across multiple types of services and consumers. These methods are tightly tied to DiscUtils.
    /// </remarks>
    public static class SearchLocationHelper
    {
        /// <summary>
        /// Creates a custom location info for a logical volume within an LVM volume group.
        /// </summary>
        /// <param name="diskModel"></param>
        /// <param name="lvmLogicalVolumeInfo"></param>
        /// <returns></returns>
        public static ILocationInfo GetLvmVolumeLocationInfo(IDiskModel diskModel, ILvmLogicalVolumeInfo lvmLogicalVolumeInfo)
        {
            // Length is formatted once here and reused in both friendly names below, so the label
            // always shows the logical volume's size rather than the size of the file system.
            var friendlySize = SizeHelper.FriendlySize(lvmLogicalVolumeInfo.Length);
            var friendlyName = "LVM Volume Group: " + lvmLogicalVolumeInfo.VolumeGroupName + " - Volume Name: " + lvmLogicalVolumeInfo.LogicalVolumeName;
            // sourcePath stays the bare group and volume name; it becomes the case source path
            // when no file system opens.
            var sourcePath = friendlyName;

            // PhysicalDeviceId is 0 and Path is empty because a logical volume in a volume group
            // has no single physical drive behind it.
            var volLocInfo =
                new LocationInfo
                {
                    FriendlyName = sourcePath,
                    CaseSourcePath = sourcePath,
                    VolumeId = lvmLogicalVolumeInfo.Identity,
                    PhysicalDeviceId = 0,
                    Size = lvmLogicalVolumeInfo.Length,
                    Type = LocationSelectItemType.Partition,
                    IsMountedPartition = false,
                    Path = new System.Collections.Generic.List<string>() { },
                };

            // Candidate file systems are tried in the order the disk model returns them, and the
            // first one that opens wins. When every candidate fails, FileSystemInfo is left as the
            // last candidate tried, while FileSystem is null.
            foreach (var fileSystemInfo in diskModel.GetFileSystems(lvmLogicalVolumeInfo.Identity))
            {
                // In release builds an exception from Open is logged and turned into null so the
                // next candidate can be tried. The Try.InReleaseMode name suggests other builds
                // let it propagate.
                var fileSystem =
                        Try.InReleaseMode(() =>
                            fileSystemInfo.Open(lvmLogicalVolumeInfo)
                        ).Recover(
                            (ex) =>
                            {
                                Logger.Error("Unable to open file system (" + fileSystemInfo.Description + ") on " + volLocInfo.FriendlyName, ex);
                                return null;
                            }).Value;

                // These are assigned before the null check, so a failed candidate's info stays on
                // the location until a later candidate replaces it.
                volLocInfo.FileSystemInfo = fileSystemInfo;
                volLocInfo.FileSystem = fileSystem;
                volLocInfo.FileSystemId = 0; // Not used
                if (fileSystem != null)
                {
                    // Trim removes the trailing space left when the file system has an empty
                    // volume label.
                    volLocInfo.FriendlyName = (friendlyName + " (" + fileSystem.FriendlyName + ", " + friendlySize + ") " + fileSystem.VolumeLabel).Trim();
                    volLocInfo.CaseSourcePath = volLocInfo.FriendlyName;
                    break;
                }
            }

            // FileSystem is still null here either because no candidate opened or because the disk
            // model listed no file systems at all.
            if (volLocInfo.FileSystem == null)
            {
                volLocInfo.FriendlyName = (friendlyName + " (" + friendlySize + ")").Trim();
                volLocInfo.CaseSourcePath = sourcePath;
            }

            return volLocInfo;
        }

        /// <summary>
        /// Creates a custom location info based on a logical volume
        /// </summary>
        /// <param name="diskModel"></param>
        /// <param name="physicalDrive"></param>
        /// <param name="logicalVolume"></param>
        /// <param name="volumeNumber"></param>
        /// <returns></returns>
        public static ILocationInfo GetVolumeLocationInfo(IDiskModel diskModel, IPhysicalDrive physicalDrive, ILogicalVolumeInfo logicalVolume, int volumeNumber)
        {
            // physicalDrive may be null. A null drive marks a mounted partition and gives
            // PhysicalDeviceId -1.
            if (diskModel == null || logicalVolume == null)
            {
                Logger.Error("Error: null disk model and/or logical volume passed to GetVolumeLocationInfo");
                return null;
            }

            var friendlySize = SizeHelper.FriendlySize(logicalVolume.Length);
            // The partition label is looked up by the 1-based position that the caller passes as
            // volumeNumber.
            var volumeLabel = diskModel.GetPartitionLabelOf(physicalDrive, volumeNumber);
            var driveLabel = DriveUtilities.FormatDriveLabel(logicalVolume.DriveLetter);
            var friendlyName = DriveUtilities.FormatVolumeFriendlyName(volumeLabel, logicalVolume.DriveLetter);

            // Only mounted partitions with no physical drive get a non-empty Path, holding the
            // friendly name. Consumers test Path.Count, for example the APFS branch in
            // SearchTypeManager.
            var volLocInfo =
                new LocationInfo
                {
                    DriveLabel = logicalVolume.DriveLetter,
                    FriendlyName = friendlyName,
                    CaseSourcePath = friendlyName,
                    VolumeId = logicalVolume.Identity,
                    PhysicalDeviceId = physicalDrive != null ? physicalDrive.DeviceId : -1,
                    Size = logicalVolume.Length,
                    Type = LocationSelectItemType.Partition,
                    IsMountedPartition = physicalDrive == null,
                    Path = (physicalDrive != null ? new System.Collections.Generic.List<string>() { } : new System.Collections.Generic.List<string>() { friendlyName }),
                };

            // Candidates are tried in order and the loop stops at the first one that opens, the
            // same as for LVM volumes.
            foreach (var fileSystemInfo in diskModel.GetFileSystems(logicalVolume.Identity))
            {
                var fileSystem =
                        Try.InReleaseMode(() =>
                            fileSystemInfo.Open(logicalVolume)
                        ).Recover(
                            (ex) =>
                            {
                                Logger.Error("Unable to open file system (" + fileSystemInfo.Description + ") on " + volLocInfo.FriendlyName, ex);
                                return null;
                            }).Value;

                volLocInfo.FileSystemInfo = fileSystemInfo;
                volLocInfo.FileSystem = fileSystem;
                volLocInfo.FileSystemId = 0; // Not used
                if (fileSystem != null)
                {
                    // include the volume label even if it's empty
                    volLocInfo.FriendlyName = string.Format("{0} ({1}, {2}) {3} {4}", volumeLabel, fileSystem.FriendlyName, friendlySize, fileSystem.VolumeLabel, driveLabel).Trim();
                    volLocInfo.CaseSourcePath = volLocInfo.FriendlyName;
                    break;
                }
            }

            // FileSystemInfo may still be set here from a candidate that failed to open.
            if (volLocInfo.FileSystem == null)
            {
                //If there is a drive letter then back the file system with NativeFileSystem.
                //This helps maintain an updated view of the file system and read certain files when it's not possible from DiscUtils.
                //Direct disk access, or other low level APIs to the volume API are not used because Windows locks the drive.
                //NativeFileSystem is used last as recovery or other file systems are more reliable and
                //don't lock the file system on Windows.
                if (logicalVolume != null && !string.IsNullOrEmpty(logicalVolume.DriveLetter))
                {
                    // Failing to create the native file system is logged only at debug level, and
                    // the location is still returned without a file system.
                    try
                    {
                        //Create a NativeFileSystem with a trialing \ to allow Unicode path handling
                        volLocInfo.FileSystem = new NativeFileSystem(logicalVolume.DriveLetter + ":\\");
                    }
                    catch (Exception e)
                    {
                        Logger.Debug("Could not create a native filesystem for drive " + logicalVolume.DriveLetter + ".", e);
                    }
                }

                volLocInfo.FriendlyName = string.Format("{0} ({1}) {2}", volumeLabel, friendlySize, driveLabel).Trim();
                // The case source path uses the original friendly name and not the size-qualified
                // one, so it stays the same whatever the volume's size text.
                volLocInfo.CaseSourcePath = friendlyName;
            }

            return volLocInfo;
        }

        /// <summary>
        /// Creates location info for a volume by id, including fallback to all drives for partition context.
        /// </summary>
        /// <param name="diskModel"></param>
        /// <param name="physicalDeviceId"></param>
        /// <param name="volumeId"></param>
        /// <param name="searchAllDrives"></param>
        /// <returns></returns>
        public static ILocationInfo GetVolumeLocationInfo(IDiskModel diskModel, int physicalDeviceId, string? volumeId, bool searchAllDrives = false)
        {
            // Nullable annotations are used in this method, so the nullable context must be
            // enabled for the project.
            ILocationInfo? loc = null;

            if (diskModel.PhysicalDiskToLogicalVolumeMap.ContainsKey(physicalDeviceId))
            {
                var drv = diskModel.GetPhysicalDriveFromId(physicalDeviceId);
                var logicalVols = diskModel.PhysicalDiskToLogicalVolumeMap[physicalDeviceId];
                // volumeNumber is passed by ref and never incremented here, so the factory's
                // changes are what affect later iterations.
                int volumeNumber = 1;
                // The loop does not break on a match, so when identities repeat, the last matching
                // volume wins.
                foreach (var volInfo in logicalVols)
                {
                    Logger.Debug($"Checking for match between {volInfo.Identity} and {volumeId}");
                    if (volInfo.Identity == volumeId)
                    {
                        loc = SearchLocationFactory.CreateSearchLocation(diskModel, drv, volInfo, ref volumeNumber);
                    }
                }
            }

            // The fallback rewrites the device number inside the volume identity. For example,
            // with physicalDeviceId 2 and drive 0, "...PhysicalDrive2..." becomes
            // "...PhysicalDrive0...". That only helps for identities that embed that text.
            if (loc == null && searchAllDrives)
            {
                //If we didn't find a valid location, we may have an invalid device id (e.g. changing binaries or source disks).
                //This may happen when the logical and physical devices do not have consistent device identifiers.
                //We should only search for the correct location when a Partition context is used and not a PhysicalDevice context
                foreach (var drv in diskModel.PhysicalDrives)
                {
                    string? newVolId = volumeId == null ? null : volumeId.Replace("PhysicalDrive" + physicalDeviceId.ToString(), "PhysicalDrive" + drv.DeviceId.ToString());
                    //Setting loc to the current loc allows function to quit after first found device.  This should occur.
                    loc = GetVolumeLocationInfo(diskModel, drv.DeviceId, newVolId, false); //Don't use recursion
                    if (loc != null)
                        break;
                }
            }

            return loc;
        }

        /// <summary>
        /// Creates a location info for a drive partition not readable by DiscUtils.
        /// </summary>
        /// <param name="logicalDrive"></param>
        /// <returns></returns>
        public static ILocationInfo GetNotReadableLogicalDriveInfo(ILogicalDrive logicalDrive)
        {
            var friendlyName = logicalDrive.PrettyName;

            // There are no VolumeId, PhysicalDeviceId or file system here, so SearchTypeManager
            // treats this partition as having no file system and offers Sector only.
            var volLocInfo =
                new LocationInfo
                {
                    DriveLabel = logicalDrive.DriveLetter,
                    FriendlyName = friendlyName,
                    CaseSourcePath = friendlyName,
                    Size = logicalDrive.Size,
                    Type = LocationSelectItemType.Partition,
                };

            return volLocInfo;
        }

        /// <summary>
        /// Creates a location info representing unpartitioned regions of a physical disk.
        /// </summary>
        /// <param name="physicalDriveLocationInfo"></param>
        /// <returns></returns>
        public static ILocationInfo GetUnpartitionedLocationInfo(ILocationInfo physicalDriveLocationInfo)
        {
            var friendlyName = "Unpartitioned Space";
            // Size is the whole physical drive's size, not just the free regions.
            var locInfo =
                new LocationInfo
                {
                    Type = LocationSelectItemType.Unpartitioned,
                    FriendlyName = friendlyName,
                    CaseSourcePath = friendlyName,
                    PhysicalDeviceId = physicalDriveLocationInfo.PhysicalDeviceId,
                    Size = physicalDriveLocationInfo.Size,
                    ImagePath = physicalDriveLocationInfo.ImagePath,
                };

            return locInfo;
        }
    }


}
