/*
 * Handles .ufdx files that list several .ufd descriptors, passing each listed descriptor to an
 * injected set of UFD loaders. Listed paths are resolved against the .ufdx's folder. CanHandle
 * requires a willing loader for every listed descriptor. CreateLocationInfo asks the first willing
 * loader for each descriptor, joins the results and rewrites each relative image path against the
 * .ufdx folder.
 */
using DiscUtils;
using DiscUtils.Ufd;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Utilities.Monads;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Engine.Common.Search.SearchLocationLoader
{
    using System.Threading;
    using System.Threading.Tasks;

    public class UfdxSearchLocationLoader : SearchLocationLoaderBase
    {
        private readonly IList<ISearchLocationLoader> _ufdSearchLocationLoaders;

        public UfdxSearchLocationLoader(IList<ISearchLocationLoader> ufdSearchLocationLoaders)
        {
            _ufdSearchLocationLoaders = ufdSearchLocationLoaders;
        }

        public override bool IsResponsibleFor(Platform platform, string filePath)
        {
            return (platform.HasFlag(Platform.Ios) || platform.HasFlag(Platform.Android)) && filePath.EndsWith(".ufdx", System.StringComparison.OrdinalIgnoreCase);
        }

        public override bool CanHandle(Platform platform, string filePath)
        {
            if (!IsResponsibleFor(platform, filePath))
            {
                return false;
            }
            var ufdx = new UfdxFile(filePath);
            var ufdxDirectory = System.IO.Path.GetDirectoryName(filePath);
            foreach (var fullPath in ufdx.UfdFilePaths.Select(ufdPath => System.IO.Path.Combine(ufdxDirectory, ufdPath)))
            {
                // One descriptor with no willing loader rejects the whole .ufdx; an empty list of
                // descriptors returns true.
                if(!_ufdSearchLocationLoaders.Any(x => x.CanHandle(platform, fullPath)))
                {
                    return false;
                }
            }
            return true;
        }

        public override async Task<IEnumerable<ILocationInfo>> CreateLocationInfo(string filePath, Platform platform, IFileSystem fileSystem, CancellationToken cancellationToken)
        {
            var ufdx = new UfdxFile(filePath);
            var locationInfos = new List<ILocationInfo>();
            var ufdxDirectory = System.IO.Path.GetDirectoryName(filePath);

            foreach (var fullPath in ufdx.UfdFilePaths.Select(ufdPath => System.IO.Path.Combine(ufdxDirectory, ufdPath)))
            {
                // Order in the injected list breaks ties, since the first loader whose CanHandle
                // is true wins. Unlike in CanHandle, a descriptor with no willing loader is
                // skipped here rather than failing the whole file.
                var locationLoader = _ufdSearchLocationLoaders.FirstOrNone(x => x.CanHandle(platform, fullPath));
                if (locationLoader.HasValue)
                {
                    var locations = (await locationLoader.Value.CreateLocationInfo(fullPath, platform, fileSystem, cancellationToken)).ToList();
                    foreach (var location in locations)
                    {
                        // Replaces the path the inner loader made relative to the .ufd folder with
                        // one relative to the .ufdx folder.
                        location.RelativeImagePath = Zaldaro.Utilities.Helpers.PathHelper.SimpleMakeRelativePath(location.ImagePath, ufdxDirectory);
                    }

                    locationInfos.AddRange(locations);
                }
            }

            return locationInfos;
        }
    }
}
