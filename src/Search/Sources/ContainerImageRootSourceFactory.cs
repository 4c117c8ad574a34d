/*
 * Creates the root source for a search whose location is a file or folder inside an image. It
 * reuses or adds a root source for the image itself, keyed by the image path, and may replace it
 * with a location-specific source. It then stores that source and its key on the search
 * information as OriginalSource and FileFolderSourcePrefix. Next it walks the requested path
 * through already-stored descendants, registering their keys, so that OriginalSource points at the
 * deepest existing one. The caller's callback then creates the source for the target entry.
 */
using System.Linq;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Helpers;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Contracts;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal sealed class ContainerImageRootSourceFactory : IRootSourceTypeFactory
    {
        private readonly IManagerProvider _managerProvider;
        private readonly IEngineTranslator<ScanPlatformType, Platform> _scanPlatformTranslator;
        private readonly ILocationToSourceConverter _locationToSourceConverter;
        private readonly IRootSourceHelper _rootSourceHelper;

        public ContainerImageRootSourceFactory(IManagerProvider managerProvider, IEngineTranslator<ScanPlatformType, Platform> scanPlatformTranslator, ILocationToSourceConverter locationToSourceConverter, IRootSourceHelper rootSourceHelper)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(scanPlatformTranslator, nameof(scanPlatformTranslator));
            Contract.RequireNotNull(rootSourceHelper, nameof(rootSourceHelper));
            Contract.RequireNotNull(locationToSourceConverter, nameof(locationToSourceConverter));

            _managerProvider = managerProvider;
            _scanPlatformTranslator = scanPlatformTranslator;
            _locationToSourceConverter = locationToSourceConverter;
            _rootSourceHelper = rootSourceHelper;
        }

        public bool IsSourceTypeSupported(IRootSourceLocation rootSourceLocation, ISearchInformation searchInfo)
        {
            // Handles a location only when it is a File or Folder and its container is an Image;
            // any other combination returns false.
            return (rootSourceLocation.LocationSourceType == SourceType.File
                    || rootSourceLocation.LocationSourceType == SourceType.Folder)
                   && rootSourceLocation.ContainerSourceType == SourceType.Image;
        }

        public ISource CreateSource(IRootSourceLocation rootSourceLocation, ISearchInformation searchInfo, ISearchDefinition searchDef, IRootSourceLocationInfo locationInfo,
            string location, string sourceLocation, CreateSourceForPath createSourceForPath)
        {
            var containerSourceType = rootSourceLocation.ContainerSourceType;
            var locationSourceType = rootSourceLocation.LocationSourceType;
            ISource source;

            // Lookup uses locationInfo.SourcePath, the image path, so several searches inside the
            // same image share one image root source.
            if (searchInfo.ScanInformation.ExploredSources.Contains(locationInfo.SourcePath))
            {
                source = searchInfo.ScanInformation.ExploredSources.GetSourceByPath(locationInfo.SourcePath);
            }
            else
            {
                var imageName = _rootSourceHelper.GetSourceNameForPath(locationInfo.SourcePath);
                source = _managerProvider.Source.AddRootSource(containerSourceType, imageName, imageName,
                                                               _rootSourceHelper.FormatRootSourcePath(imageName, searchInfo));
                searchInfo.ScanInformation.ExploredSources.AddSource(locationInfo.SourcePath, source);

                // A new image root gets two attributes: the directory containing the image, and
                // the scan platform stored as the integer value of its API enum, written as a
                // string.
                var originalLocation = PathHelper.GetDirectoryFromPath(locationInfo.SourcePath);
                _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.OriginalLocation, originalLocation);
                _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.ScanPlatformType,
                                                           ((int)_scanPlatformTranslator.ToApiType(locationInfo.Platform)).ToString());
            }

            // The prefix is taken from the converted source before the walk below. It therefore
            // stays the image-level key even when OriginalSource is moved deeper.
            searchInfo.OriginalSource = _locationToSourceConverter.CreateSourceForLocation(source, searchInfo.ScanInformation.ExploredSources, locationInfo).Else(source);
            searchInfo.FileFolderSourcePrefix = searchInfo.ScanInformation.ExploredSources.GetPathBySource(searchInfo.OriginalSource);

            var closestParent = GetClosestExistingParentFromPath(searchInfo.OriginalSource, searchInfo, location);
            if (closestParent != null)
            {
                searchInfo.OriginalSource = closestParent;
            }

            // The entry is fetched from the search's file system at the original location and
            // created with the location's own type, File or Folder, not the container type.
            source = createSourceForPath(searchInfo, searchInfo.FileSystem.GetEntry(location), locationSourceType);

            return source;
        }

        /// <summary>
        /// Splits the path and, for each segment, looks for a direct descendant whose Value equals
        /// it exactly; the == comparison is case-sensitive. It stops at the first miss and returns
        /// the last match, or the ancestor if none match. For Users\Bob\a.txt, where Users and Bob
        /// exist but a.txt does not, it returns Bob and registers prefix\Users and prefix\Bob.
        /// </summary>
        private ISource GetClosestExistingParentFromPath(ISource ancestor, ISearchInformation searchInfo, string path)
        {
            var pathParts = PathHelper.SplitPath(path);
            var source = ancestor;
            var key = searchInfo.FileFolderSourcePrefix;
            foreach (var part in pathParts)
            {
                key = PathHelper.CombinePaths(key, part);
                var nextGen = _managerProvider
                              .Source.GetDirectDescendants(source)
                              .FirstOrDefault(s =>
                              {
                                  return s.Value == part;
                              });
                if (nextGen == null)
                {
                    break;
                }

                source = nextGen;
                // Descendants found in the case but not yet explored in this scan are registered,
                // so later lookups by key find them.
                if (!searchInfo.ScanInformation.ExploredSources.Contains(key))
                {
                    searchInfo.ScanInformation.ExploredSources.AddSource(key, source);
                }
            }

            return source;
        }
    }
}
