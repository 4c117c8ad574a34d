/*
 * Turns an Android .ufd descriptor of the zipped logical image container type into one search
 * location backed by that container's logical file system. IsResponsibleFor is a cheap filter on
 * platform flag and extension. CanHandle also parses the descriptor and checks its type, so this
 * loader and the physical Android loader can both claim the same .ufd path and only the UFD type
 * decides between them. CreateLocationInfo parses the descriptor again, takes the first image
 * segment it lists, checks that the segment exists in the supplied file system and mounts it
 * through the base class.
 */
using DiscUtils;
using DiscUtils.Exceptions;
using DiscUtils.Ufd;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;
using System;

namespace Zaldaro.Engine.Common.Search.SearchLocationLoader
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class AndroidLogicalUfdSearchLocationLoader : LogicalSearchLocationLoaderBase
    {
        private readonly IUfdParser _ufdParser;

        public AndroidLogicalUfdSearchLocationLoader(IUfdParser ufdParser,
            ILogicalImageFileSystemFactory logicalImageFileSystemFactory,
            Func<string> getTemporaryPathCallback) : base(getTemporaryPathCallback, logicalImageFileSystemFactory)
        {
            _ufdParser = ufdParser;
        }

        public override bool IsResponsibleFor(Platform platform, string filePath)
        {
            // HasFlag is true for any platform value that includes the Android bit, so combined
            // platform values also match; the extension test ignores case, so ".UFD" passes too.
            return platform.HasFlag(Platform.Android) && filePath.EndsWith(".ufd", StringComparison.OrdinalIgnoreCase);
        }

        public override bool CanHandle(Platform platform, string filePath)
        {
            if (!IsResponsibleFor(platform, filePath))
            {
                return false;
            }

            var ufd = _ufdParser.ParseUfdFile(filePath);
            // A parse failure, or any UFD type other than the logical container, returns false
            // rather than throwing, so callers can go on to try other loaders.
            if (!ufd.HasValue)
            {
                return false;
            }

            return ufd.Value.UfdType == UfdType.ZippedLogicalImageContainer;
        }

        public override async Task<IEnumerable<ILocationInfo>> CreateLocationInfo(string filePath, Platform platform,
            IFileSystem fileSystem,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var ufd = _ufdParser.ParseUfdFile(filePath);
            if (!ufd.HasValue)
            {
                throw new ArgumentException("could not load specified .ufd");
            }

            var ufdData = ufd.Value;
            var imageSegments = ufdData.GetImageSegments();
            if (imageSegments.Count == 0)
            {
                throw new MissingSegmentException("Not image segments were found in " + filePath);
            }

            // Only the first listed segment is opened; further segments are not looked at here.
            var firstImageSegmentPath = imageSegments[0];
            if (!fileSystem.FileExists(firstImageSegmentPath))
            {
                throw new MissingSegmentException(
                    "Could not locate the first image segment " + firstImageSegmentPath + " described in the " + filePath);
            }

            // A null result means the factory's TryCreate failed; it becomes an
            // InvalidSegmentException, so every failure in this method throws rather than
            // returning an empty list.
            IFileSystem logicalDiskSystem = await GetLogicalImageContainerFileSystem(firstImageSegmentPath);
            if (logicalDiskSystem == null)
            {
                throw new InvalidSegmentException(
                    "Could not load the filesystem for " + firstImageSegmentPath + " from the UFD file " + filePath);
            }

            var justTheFileName = System.IO.Path.GetFileName(firstImageSegmentPath);
            // EvidenceNumber is the bare segment file name, and RelativeImagePath is made relative
            // to the folder holding the .ufd; unlike the physical loader, the mounted file system
            // is attached to the location.
            var locationInfo = new LocationInfo
            {
                EvidenceNumber = justTheFileName,
                Path = new List<string> {"\\"},
                ImagePath = firstImageSegmentPath,
                RelativeImagePath =
                    Zaldaro.Utilities.FileSystem.PathHelper.SimpleMakeRelativePath(firstImageSegmentPath, System.IO.Path.GetDirectoryName(filePath)),
                Platform = platform,
                Type = LocationSelectItemType.File,
                FileSystem = logicalDiskSystem,
            };

            return new List<ILocationInfo> {locationInfo};
        }
    }
}
