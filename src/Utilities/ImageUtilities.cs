using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Logging;
using DiscUtils;
using Zaldaro.Application.Search;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.Utilities
{
    /// <summary>
    ///     Helper methods for working with DD images
    /// </summary>
    public sealed class ImageUtilities : IImageUtilities
    {
        /// <summary>
        /// The predicates compare names exactly and with case; Mobile accepts any file system name.
        /// </summary>
        private static readonly Dictionary<Platform, Predicate<string>> FILESYSTEM_MATCH =
            new Dictionary<Platform, Predicate<string>>
            {
                {
                    Platform.AndroidFileSystem,
                    x => new[] {"ext", "YAFFS", "F2FS"}.Contains(x)
                },
                {
                    Platform.AndroidLogicalImage,
                    x => new[] {"ext", "YAFFS", "F2FS"}.Contains(x)
                },
                {
                    Platform.AppleFileSystem,
                    x => new[] {"HFS+", "HFSX", "F2FS"}.Contains(x)
                },
                {
                    Platform.WindowsMobileFileSystem,
                    x => new[] {"NTFS", "exFAT", "F2FS"}.Contains(x)
                },
                {
                    Platform.Mobile,
                    x => true
                }
            };

        /// <summary>
        ///     Order is important in this list! If traversing the FILESYSTEM_MATCH dictionary, a particular file system might match
        ///     multiple platforms. Certain fallback platforms MUST go all the way to the back of the list (e.g. Android).
        /// </summary>
        private static readonly List<Platform> FAT_FALLBACK_PLATFORMS = new List<Platform>
        {
            Platform.AndroidFileSystem,
            Platform.AndroidLogicalImage,
            Platform.WindowsMobileFileSystem
        };

        private readonly IDiskModelFactory _diskModelFactory;
        private readonly ILocationInfoFactory _locationInfoFactory;

        public ImageUtilities(IDiskModelFactory diskModelFactory, ILocationInfoFactory locationInfoFactory)
        {
            Contract.RequireNotNull(diskModelFactory, nameof(diskModelFactory));
            Contract.RequireNotNull(locationInfoFactory, nameof(locationInfoFactory));

            _diskModelFactory = diskModelFactory;
            _locationInfoFactory = locationInfoFactory;
        }

        /// <summary>
        /// Parse the drive image, find partitions and things
        /// </summary>
        /// <param name="pathToImage">can be a forensic image or folder of cell phone dump</param>
        /// <param name="volumeToFileSystem">output dictionary to hold the relation between volumes and file systems</param>
        /// <param name="volumes">output list of volumes found</param>
        /// <param name="isPartitioned">whether the physical disk had paritions</param>
        /// <returns>the physical disk info</returns>
        public ILocationInfo ParseDriveImage(
            string pathToImage,
            Dictionary<string, ILocationInfo> volumeToFileSystem,
            IList<ILocationInfo> volumes,
            out bool isPartitioned)
        {
            return ParseDriveImage(pathToImage, Platform.Unknown, volumeToFileSystem, volumes, out isPartitioned);
        }

        /// <summary>
        /// Parse the drive image, find partitions and things
        /// </summary>
        /// <param name="pathToImage">can be a forensic image or folder of cell phone dump</param>
        /// <param name="platform">the type of image this is (if available) so we can create the lowest level location <see cref="Platform"/></param>
        /// <param name="volumeToFileSystem">output dictionary to hold the relation between volumes and file systems</param>
        /// <param name="volumes">output list of volumes found</param>
        /// <param name="isPartitioned">whether the physical disk had paritions</param>
        /// <returns>the physical disk info</returns>
        public ILocationInfo ParseDriveImage(
            string pathToImage,
            Platform platform,
            Dictionary<string, ILocationInfo> volumeToFileSystem,
            IList<ILocationInfo> volumes,
            out bool isPartitioned)
        {
            DiscUtils.Logging.Logger.Debug($"Parsing image at '{pathToImage}'.");

            // Both output collections are cleared first, so they are left empty whenever the
            // method returns null.
            volumeToFileSystem.Clear();
            volumes.Clear();
            isPartitioned = false;

            var diskModel = _diskModelFactory.Create(pathToImage);
            if (diskModel == null || !diskModel.IsValid)
                return null;

            var firstPhysicalDisk = diskModel.GetPhysicalDiskModel(0);
            if (firstPhysicalDisk == null)
                return null;

            try
            {
                isPartitioned = firstPhysicalDisk.IsPartitioned;
            }
            catch (System.Exception e)
            {
               DiscUtils.Logging.Logger.Error($"Error happened while trying to detect partitions on {pathToImage}", e);
                isPartitioned = false;
            }

            // Volume numbers run from 1 across all physical disks and go up only for volumes that
            // were added.
            var volumeCount = 1;

            foreach (var logicalVolumeInfoInPhysicalDisk in diskModel.PhysicalDiskToLogicalVolumeMap)
            {
                foreach (var logicalVolInfo in logicalVolumeInfoInPhysicalDisk.Value)
                {
                    var volumeInfo = _locationInfoFactory.CreateVolumeLocationInfo(diskModel, 
                        diskModel.GetPhysicalDriveFromId(logicalVolumeInfoInPhysicalDisk.Key), 
                        logicalVolInfo, 
                        volumeCount,
                        platform);
                    if (volumeInfo == null)
                    {
                        Logging.Logger.Error($"Unable to get location info for {logicalVolInfo.DescName}");
                        continue;
                    }

                    volumeInfo.ImagePath = pathToImage;

                    volumes.Add(volumeInfo);
                    if (volumeInfo.FileSystem != null)
                        volumeToFileSystem.Add(logicalVolInfo.Identity, volumeInfo);
                    volumeCount++;
                }
            }

            // The unmapped volumes belong to no one disk: they are added once, under the first
            // physical disk, numbered from 1.
            var logicalVolumeCount = 1;
            foreach (var logicalVolume in diskModel.NotMappedLogicalVolumes)
            {
                var volumeInfo = _locationInfoFactory.CreateVolumeLocationInfo(diskModel,
                    diskModel.GetPhysicalDriveFromId(0),
                    logicalVolume,
                    logicalVolumeCount,
                    platform);
                // Unlike the mapped case, a null volumeInfo is not checked here and would
                // throw.
                volumeInfo.ImagePath = pathToImage;
                volumes.Add(volumeInfo);

                if (volumeInfo.FileSystem != null)
                    volumeToFileSystem.Add(logicalVolume.Identity, volumeInfo);
                logicalVolumeCount++;
            }

            // The returned physical disk location always uses device id 0, matching the first
            // physical disk read above.
            return new LocationInfo
            {
                FriendlyName = PathHelper.GetFileFromPath(pathToImage),
                CaseSourcePath = PathHelper.GetFileFromPath(pathToImage),
                ImagePath = pathToImage,
                Type = LocationSelectItemType.Physical,
                PhysicalDeviceId = 0
            };
        }


        /// <summary>
        /// Get the filesystem locationinfo that is appropriate for the given platform. Only one filesystem per platform can be
        /// interpreted (for now).
        /// </summary>
        /// <param name="platform">the platform the image is from. Cannot use Unknown here</param>
        /// <param name="filesystemLocationInfos">Collection of filesystem location info associated with this image</param>
        /// <param name="mobileImageMismatch">
        /// True if the user is trying to select a filesystem of the wrong mobile type, False if a
        /// matching filesystem location info was found to interpret
        /// </param>
        /// <returns>the locationinfo that IEF should interpret</returns>
        public ILocationInfo SupportedMobileFilesystem(
            Platform platform,
            IEnumerable<ILocationInfo> filesystemLocationInfos,
            out bool mobileImageMismatch)
        {
            // Unknown has no entry in the match table, so it is rejected before any lookup.
            if (platform == Platform.Unknown)
            {
                throw new ArgumentException($"The mobile type cannot be '{Platform.Unknown}'.");
            }

            mobileImageMismatch = false;
            ILocationInfo backupFatFilesystem = null;
            foreach (var info in filesystemLocationInfos)
            {
                var filesystemName = info.FileSystemInfo == null ? string.Empty : info.FileSystemInfo.Name;
                // The first FAT volume is kept as a fallback; it is used only if no file system
                // matches and the platform allows FAT.
                if (backupFatFilesystem == null && filesystemName.Equals("FAT"))
                {
                    backupFatFilesystem = info;
                }
                if (!FILESYSTEM_MATCH.ContainsKey(platform))
                {
                    throw new NotImplementedException(
                        $"The platform '{platform}' does not have a file system mapping implemented.");
                }

                // The first matching file system wins, so the order of the locations decides which
                // one is returned.
                if (FILESYSTEM_MATCH[platform].Invoke(filesystemName))
                {
                    return info;
                }

                //determine if someone has tried to select the wrong type of file system for this mobile dump (ex. Android instead of iOS)
                foreach (var p in PlatformHelper.PlatformsWithin(Platform.Mobile))
                {
                    // A volume that matches another mobile platform ends the search at once, even
                    // if a later volume would match the requested one.
                    if (p == platform) continue;

                    if (!FILESYSTEM_MATCH.ContainsKey(p))
                    {
                        throw new NotImplementedException(
                            $"The platform '{p}' does not have a file system mapping implemented.");
                    }

                    //there is a match
                    if (FILESYSTEM_MATCH[p].Invoke(filesystemName))
                    {
                        mobileImageMismatch = true;
                        return null;
                    }
                }
            }

            // FAT is used only as a last resort, and only for the platforms in the fallback list.
            if (backupFatFilesystem != null && FAT_FALLBACK_PLATFORMS.Contains(platform))
            {
                return backupFatFilesystem;
            }

            return null;
        }

        /// <summary>
        /// Determine if the given filesystem is a fully supported filesystem for the mobileDeviceType
        /// </summary>
        /// <param name="mobileType">is a valid platform that represents a greater mobile platform area (Android, Apple, Windows Mobile)</param>
        /// <param name="filesystemType">is a string representing the file system name we want to see if it is compatible with the mobileDeviceType</param>
        public bool IsFullySupportedMobileFilesystem(Platform mobileType, string filesystemType)
        {
            // Unlike the match table, these lists include FAT; Mobile and any other platform
            // throw.
            switch (mobileType)
            {
                case Platform.WindowsMobileFileSystem:
                    return "FAT".Equals(filesystemType) || 
                        "exFAT".Equals(filesystemType) ||
                        "NTFS".Equals(filesystemType) ||
                        "F2FS".Equals(filesystemType);
                case Platform.AndroidLogicalImage:
                case Platform.AndroidFileSystem:
                    return "ext".Equals(filesystemType) || 
                        "FAT".Equals(filesystemType) || 
                        "YAFFS".Equals(filesystemType) || 
                        "F2FS".Equals(filesystemType);
                case Platform.AppleFileSystem:
                    return "HFS+".Equals(filesystemType) || 
                        "HFSX".Equals(filesystemType) || 
                        "FAT".Equals(filesystemType) || 
                        "F2FS".Equals(filesystemType);
                default:
                    throw new NotImplementedException($"The mobile type '{mobileType}' is not implemented.");
            }

        }
    }
}
