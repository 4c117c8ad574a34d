/*
 * Turns an Android .ufd descriptor of the physical dump type into search locations over raw disk
 * images stored next to it. CanHandle filters by platform flag, extension and parsed UFD type.
 * CreateLocationInfo parses the descriptor again and branches on HasMultipleRawImages. The
 * multi-image path collects every image that can be found and opened, skips the rest silently, and
 * fails only when none are left. The single-image path requires its one image and throws if it is
 * missing or unreadable. In both paths a disk model is built only to prove that the image is
 * valid, and image file names are resolved against the .ufd's directory.
 */
namespace Zaldaro.Engine.Common.Search.SearchLocationLoader
{
    using DiscUtils;
    using DiscUtils.Exceptions;
    using DiscUtils.Ufd;
    using Zaldaro.Application.Search.Locations;
    using Zaldaro.Axiom.Platform.Api;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class AndroidPhysicalUfdSearchLocationLoader : SearchLocationLoaderBase
    {
        /// <summary>
        /// Name of the UFD data section whose entries map image keys to image file names.
        /// </summary>
        private const string RawImagesKey = "Dumps";
        /// <summary>
        /// Prefix for the per-image keys in that section; an index is appended, giving for example
        /// Image0 or Image00.
        /// </summary>
        private const string ImageKey = "Image";
        private readonly IUfdParser _ufdParser;
        private readonly IDiskModelFactory _diskModelFactory;

        public AndroidPhysicalUfdSearchLocationLoader(IUfdParser ufdParser, IDiskModelFactory diskModelFactory)
        {
            _ufdParser = ufdParser;
            _diskModelFactory = diskModelFactory;
        }

        public override bool IsResponsibleFor(Platform platform, string filePath)
        {
            return platform.HasFlag(Platform.Android) && filePath.EndsWith(".ufd", StringComparison.OrdinalIgnoreCase);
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
            var ufdDirectory = System.IO.Path.GetDirectoryName(filePath);

            cancellationToken.ThrowIfCancellationRequested();
            var ufdData = _ufdParser.ParseUfdFile(filePath);
            if (!ufdData.HasValue)
            {
                throw new ArgumentException("could not load specified .ufd");
            }

            var ufd = ufdData.Value;
            var searchLocations = new List<ILocationInfo>();

            // Multiple images give one location per usable image; the single-image path always
            // returns exactly one location or throws.
            if (ufd.HasMultipleRawImages)
            {
                await HandleMultipleRawImages(platform, fileSystem, ufd, ufdDirectory, filePath, searchLocations,
                    cancellationToken);

                // A skipped image is not an error on its own; the method throws only when no
                // location at all was produced.
                if (searchLocations.Count < 1)
                {
                    throw new MissingSegmentException(
                        string.Format("No image segments were found for {0}", filePath));
                }

                return searchLocations;
            }

            var locationInfo = await HandleSingleRawImage(filePath, ufdDirectory, ufd, fileSystem, platform,
                cancellationToken);

            return new List<ILocationInfo> {locationInfo};
        }

        private async Task HandleMultipleRawImages(Platform platform, IFileSystem fileSystem,
            IParsedUfd parsedUfd,
            string ufdDirectory, string filePath, List<ILocationInfo> searchLocations, CancellationToken cancellationToken)
        {
            // The whole loop runs on the thread pool, but images are still handled one after
            // another, each awaited before the next, so searchLocations is filled only by this
            // loop.
            await Task.Run(async () =>
            {
                var rawImages = parsedUfd.UfdData[RawImagesKey];

                // The loop bound is the count of RawImages, but the keys tried are built from the
                // loop index rather than read from RawImages.
                for (var rawImageCounterIndex = 0; rawImageCounterIndex < parsedUfd.RawImages.Count; rawImageCounterIndex++)
                {
                    // Index 3 tries "Image3" and then "Image03"; index 12 gives "Image12" both
                    // times, because two-digit padding changes nothing. If neither key exists,
                    // that index is skipped.
                    var rawImageIndexKey = ImageKey + rawImageCounterIndex.ToString();
                    if (!rawImages.ContainsKey(rawImageIndexKey))
                    {
                        rawImageIndexKey = ImageKey + rawImageCounterIndex.ToString("00");                        
                        if (!rawImages.ContainsKey(rawImageIndexKey))
                        {
                            continue;
                        }
                    }

                    var rawImageFileName = rawImages[rawImageIndexKey];
                    var rawImagePath = System.IO.Path.Combine(ufdDirectory, rawImageFileName);
                    if (!fileSystem.FileExists(rawImagePath))
                    {
                        continue;
                    }

                    // Building the disk model runs on the thread pool; the model only decides
                    // whether the image is included and is not stored on the location.
                    var diskModel = await Task.Run(() => _diskModelFactory.Create(rawImagePath), cancellationToken);
                    if (diskModel == null || !diskModel.IsValid)
                    {
                        continue;
                    }

                    // Joins the .ufd name without its extension to the image file name, for
                    // example "phone - image.bin" for phone.ufd, so that locations from one
                    // descriptor get distinct evidence numbers.
                    var uniqueLocationEvidenceNumber = Zaldaro.Utilities.Helpers.PathHelper.GetFileNameWithoutExtension(filePath) + " - " + rawImageFileName;
                    searchLocations.Add(new LocationInfo
                    {
                        EvidenceNumber = uniqueLocationEvidenceNumber,
                        Path = new List<string> {"\\"},
                        ImagePath = rawImagePath,
                        RelativeImagePath = Zaldaro.Utilities.Helpers.PathHelper.SimpleMakeRelativePath(rawImagePath, ufdDirectory),
                        Platform = platform,
                        Type = LocationSelectItemType.File
                    });
                }
            }, cancellationToken);
        }

        private async Task<ILocationInfo> HandleSingleRawImage(string ufdPath, string ufdDirectory,
            IParsedUfd parsedUfd, IFileSystem fileSystem, Platform platform, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            const int firstImageIndex = 0;

            // The first entry of RawImages is a key into the Dumps section that yields the file
            // name; unlike the multi-image path, there is no fallback key and no skipping here.
            var imageName = parsedUfd.UfdData[RawImagesKey][parsedUfd.RawImages[firstImageIndex]];
            var imagePath = System.IO.Path.Combine(ufdDirectory, imageName);
            if (!fileSystem.FileExists(imagePath))
            {
                throw new MissingSegmentException("Could not find " + imagePath + " from the list of 'Dumps' from " + ufdPath);
            }

            // A missing file and an invalid model throw different exception types, so callers can
            // tell an absent segment from an unreadable one.
            var diskModel = await Task.Run(() => _diskModelFactory.Create(imagePath), cancellationToken);
            if (diskModel == null ||
                !diskModel.IsValid)
            {
                throw new InvalidSegmentException(
                    "Could not load the diskModel for " + imagePath);
            }

            // EvidenceNumber here is only the image file name, without the .ufd prefix used on the
            // multi-image path.
            var locationInfo = new LocationInfo()
            {
                EvidenceNumber = System.IO.Path.GetFileName(imagePath),
                Path = new List<string> { "\\"},
                ImagePath = imagePath,
                RelativeImagePath = Zaldaro.Utilities.Helpers.PathHelper.SimpleMakeRelativePath(imagePath, ufdDirectory),
                Platform = platform,
                Type = LocationSelectItemType.File
            };
            return locationInfo;
        }
    }
}
