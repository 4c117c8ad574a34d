using System.Collections.Generic;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;

namespace Zaldaro.Engine.Common.Utilities {
    /// <summary>
    /// Helps parse and identify locations containing images to be scanned
    /// </summary>
    public interface IImageUtilities {
        /// <summary>
        /// Parses a drive image, and potentially partitions.  Updates the Volume to FileSystem Dictionary and list of volumes.
        /// </summary>
        /// <param name="pathToImage">A file path to a drive image; local or UNC</param>
        /// <param name="volumeToFileSystem">Map from volume to file system (this will be updated)</param>
        /// <param name="volumes">The list of volumes (this will be updated)</param>
        /// <param name="isPartitioned">Indicates whether the image is a drive partition (as opposed to an entire physical drive)</param>
        /// <returns></returns>
        ILocationInfo ParseDriveImage( string pathToImage, Dictionary<string, ILocationInfo> volumeToFileSystem, IList<ILocationInfo> volumes, out bool isPartitioned );

        /// <summary>
        /// Parses a mobile (android/apple) image, and potentially partitions.  Updates the Volume to FileSystem Dictionary and list of volumes.
        /// </summary>
        /// <param name="pathToImage">A file path to a drive image; local or UNC</param>
        /// <param name="platform">Platform of the image (This gives the program an expectation of the filesystem architecture, which is compared by reading the filesystem with what was expected in the input argument)</param>
        /// <param name="volumeToFileSystem">Map from volume to file system (this will be updated)</param>
        /// <param name="volumes">The list of volumes (this will be updated)</param>
        /// <param name="isPartitioned">Indicates whether the image is a drive partition (as opposed to an entire physical drive)</param>
        /// <returns></returns>
        ILocationInfo ParseDriveImage(string pathToImage, Platform platform, Dictionary<string, ILocationInfo> volumeToFileSystem, IList<ILocationInfo> volumes, out bool isPartitioned );
        
        /// <summary>
        /// Returns the file location info which is the supported file system in the collection 
        /// </summary>
        /// <param name="platform">Identifies whether this is android/apple</param>
        /// <param name="filesystemLocationInfos">File locations given</param>
        /// <param name="mobileImageMismatch">Flag that determines whether or not there is a platform mismatch.  Specifies whether the the image is expected to be partitioned when it's not or vice versa</param>
        /// <returns>The ILocationInfo that is most likely the mobile filesystem before it's mounted</returns>
        ILocationInfo SupportedMobileFilesystem(Platform platform, IEnumerable<ILocationInfo> filesystemLocationInfos, out bool mobileImageMismatch);

        /// <summary>
        /// Checks the mobile OS and filesystem to determine if the scanned image is fully supported
        /// </summary>
        /// <param name="mobileType">Find whether or not this platform (android or apple) is fully supported based on whether or not the filesystem is supported for it</param>
        /// <param name="filesystemType">Filesystem part of the mobile image is (Image passed in as a parameter)</param>
        /// <returns>Check if the filesystemType is the fully supported for that mobileType</returns>
        bool IsFullySupportedMobileFilesystem(Platform mobileType, string filesystemType);
    }
}
