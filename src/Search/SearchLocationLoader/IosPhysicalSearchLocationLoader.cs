/*
 * Turns an iOS .ufd descriptor of the physical dump type into a single search location over its
 * first raw image. CanHandle filters by the Ios flag, the .ufd extension and the parsed UFD type.
 * CreateLocationInfo resolves the first image named by the descriptor next to the .ufd, requires
 * that it exists and yields a valid disk model, and then has the injected factory build the
 * location.
 */
using DiscUtils;
using DiscUtils.Exceptions;
using DiscUtils.Ufd;
using Zaldaro.Application.Search.Locations;

namespace Zaldaro.Engine.Common.Search.SearchLocationLoader
{
    using Zaldaro.Axiom.Platform.Api;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class IosPhysicalSearchLocationLoader : SearchLocationLoaderBase
    {
        private readonly IUfdParser _ufdParser;
        private readonly IDiskModelFactory _diskModelFactory;
        private readonly ILocationInfoFactory _locationInfoFactory;

        public IosPhysicalSearchLocationLoader(IUfdParser ufdParser, IDiskModelFactory diskModelFactory, ILocationInfoFactory locationInfoFactory)
        {
            _ufdParser = ufdParser;
            _diskModelFactory = diskModelFactory;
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

            return ufd.Value.UfdType == UfdType.PhysicalDumpImage;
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
            var ufdDirectory = System.IO.Path.GetDirectoryName(filePath);

            // RawImages supplies the key and the Dumps section maps it to the image file name;
            // only the first image is used, even when more are listed.
            var imageName = ufdData.UfdData["Dumps"][ufdData.RawImages[0]];
            var imagePath = System.IO.Path.Combine(ufdDirectory, imageName);
            if (!fileSystem.FileExists(imagePath))
            {
                throw new MissingSegmentException("Image segment " + imagePath + " could not be found for UFD " + filePath);
            }

            // The disk model is built off the calling thread and serves only as a validity check;
            // it is not passed on.
            var diskModel = await Task.Run(() => _diskModelFactory.Create(imagePath), cancellationToken);
            if (diskModel == null ||
                !diskModel.IsValid)
            {
                throw new InvalidSegmentException("Image segment " + imagePath + " could not be loaded for UFD " + filePath);
            }

            // The factory is given the caller-supplied file system and its friendly name, not
            // anything opened from the image; the image path is passed separately.
            var locationInfo = _locationInfoFactory.CreateForIosBackupImage(fileSystem, fileSystem.FriendlyName, imagePath, new List<string> { "\\" });

            // Evidence number and relative path are set after creation and override the factory's
            // values.
            locationInfo.EvidenceNumber = System.IO.Path.GetFileName(imagePath);
            locationInfo.RelativeImagePath = Zaldaro.Utilities.FileSystem.PathHelper.SimpleMakeRelativePath(imagePath, ufdDirectory);
            return new List<ILocationInfo> { locationInfo };
        }
    }
}
