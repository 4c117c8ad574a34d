/*
 * Turns an iOS .ufd descriptor of the zipped logical container type into one search location over
 * the container's file system. CanHandle filters by the Ios flag, the extension and the UFD type.
 * CreateLocationInfo parses the descriptor again, reads the container file name from the FileDump
 * entry of the Dumps section, resolves it next to the .ufd and mounts it through the base class.
 * When the mounted file system accepts extra metadata and the descriptor names a Metadata folder,
 * a system_metadata.plist from that folder is attached. The location comes from the injected
 * factory, and this code then sets its evidence number and relative path.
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

    public sealed class IosLogicalUfdSearchLocationLoader : LogicalSearchLocationLoaderBase
    {
        private readonly IUfdParser _ufdParser;
        private readonly ILocationInfoFactory _locationInfoFactory;

        public IosLogicalUfdSearchLocationLoader(IUfdParser ufdParser,
            ILogicalImageFileSystemFactory logicalImageFileSystemFactory,
            Func<string> getTemporaryPathCallback,
            ILocationInfoFactory locationInfoFactory
            ) : base(getTemporaryPathCallback, logicalImageFileSystemFactory)
        {
            _ufdParser = ufdParser;
            _locationInfoFactory = locationInfoFactory;
        }

        public override bool IsResponsibleFor(Platform platform, string filePath)
        {
            return platform.HasFlag(Platform.Ios) && filePath.EndsWith(".ufd", StringComparison.OrdinalIgnoreCase);
        }

        public override bool CanHandle(Platform platform, string filePath)
        {
            if (!IsResponsibleFor(platform, filePath))
            {
                return false;
            }

            var ufd = _ufdParser.ParseUfdFile(filePath);
            if (!ufd.HasValue)
            {
                return false;
            }

            return ufd.Value.UfdType == UfdType.ZippedLogicalImageContainer;
        }

        public override async Task<IEnumerable<ILocationInfo>> CreateLocationInfo(string filePath, Platform platform,
            IFileSystem fileSystem, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var ufd = _ufdParser.ParseUfdFile(filePath);
            if (!ufd.HasValue)
            {
                throw new ArgumentException("could not load specified .ufd");
            }
            
            var ufdData = ufd.Value;
            // Both the section and the entry are checked before they are indexed below, so a
            // descriptor without them ends in InvalidSegmentException.
            if (!ufdData.UfdData.ContainsKey("Dumps") ||
                !ufdData.UfdData["Dumps"].ContainsKey("FileDump"))
            {
                throw new InvalidSegmentException("UFD " + filePath + " does not contain a FileDump key" );
            }

            var compressedContainerFile= ufdData.UfdData["Dumps"]["FileDump"];
            
            // The stored name is relative to the .ufd's folder, so it is joined to that folder
            // before the existence check.
            compressedContainerFile = Zaldaro.Utilities.Helpers.PathHelper.CombinePaths(
                Zaldaro.Utilities.Helpers.PathHelper.GetDirectoryFromPath(filePath), compressedContainerFile);

            if (!fileSystem.FileExists(compressedContainerFile))
            {
                throw new MissingSegmentException("Image segment " + compressedContainerFile + " could not be found for UFD "+ filePath);
            }

            IFileSystem imageFileSystem = await GetLogicalImageContainerFileSystem(compressedContainerFile).ConfigureAwait(false);
            if (imageFileSystem == null)
            {
                throw new InvalidSegmentException("Image segment " + compressedContainerFile + " could not be loaded for UFD "+ filePath);
            }

            // Metadata is optional: this step runs only for file systems that implement
            // IExtendedMetadataFileSystem and only when Dumps has a Metadata entry.
            if (imageFileSystem is IExtendedMetadataFileSystem extendedMetadataFileSystem &&
                ufdData.UfdData["Dumps"].ContainsKey("Metadata"))
            {
                // Each null-conditional step stops quietly when the .ufd, its parent folder or the
                // named folder is not found, so a missing plist leaves the location without
                // metadata instead of failing.
                var ufdDirectory = fileSystem.GetFile(filePath)?.GetParent();
                var metadataDirectory = ufdDirectory?.GetChildDirectory(ufdData.UfdData["Dumps"]["Metadata"]);
                var metadataFile = metadataDirectory?.GetChildFile("system_metadata.plist");
                if (metadataFile != null && metadataFile.Exists())
                {
                    extendedMetadataFileSystem.AddMetadata(metadataFile);
                }
            }

            // The factory receives the container's own file system and its friendly name, with the
            // root "\\" as the only search path.
            var locationInfo = _locationInfoFactory.CreateForIosBackupImage(imageFileSystem, imageFileSystem.FriendlyName, compressedContainerFile, new List<string>{ "\\"});

            // These two values overwrite whatever the factory set; the relative path is taken
            // against the .ufd's folder.
            locationInfo.EvidenceNumber = System.IO.Path.GetFileName(compressedContainerFile);
            locationInfo.RelativeImagePath = Zaldaro.Utilities.Helpers.PathHelper.SimpleMakeRelativePath(compressedContainerFile, System.IO.Path.GetDirectoryName(filePath));

            return new List<ILocationInfo> { locationInfo };
        }
    }
}
