/*
 * Builds the SearchInformation for one search definition and connects it to the case and hunter
 * machinery. SetupSearchInfo fills it from the definition, location and disk details and
 * normalizes the sector size. It then initializes the file system when the search types need it
 * and runs the caller's artifact initializer. Next the case writer updates the object and its case
 * and scan are copied back. Sources are then either reloaded or set up as a new root, the artifact
 * writer receives the final object, and hunter searching starts last.
 */
using System;
using System.Collections.Generic;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Application.Search.SearchDefinitions;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Engine.Common.Search.Hunter;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Io.Filesystems.Api;
using Zaldaro.Utilities.Monads;
using DiscUtils;
using DiscUtils.Reporting;
using DiscUtils.Utilities;
using SearchInformation = Zaldaro.Application.Search.SearchDefinitions.SearchInformation;
using System.Threading;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class SearchInfoInitializer : ISearchInfoInitializer
    {
        private readonly SearchStatusController _searchStatus;
        private readonly IPlatformTranslator _platformTransformer;

        public SearchInfoInitializer(
            SearchStatusController searchStatus,
            IPlatformTranslator platformTransformer)
        {
            _searchStatus = searchStatus;
            _platformTransformer = platformTransformer;
        }

        public SearchInformation SetupSearchInfo(
            ISearchDefinition searchDef,
            IScanInformation<ISource> scanInfo,
            ILocationInfo locInfo,
            IEnumerable<IFileSystem> fileSystems,
            IHunterSearchManager hunterSearchManager,
            ICaseWriter caseWriter,
            IThreadSafeFileSystemProvider fileSystemProvider,
            IVirtualDisk disk,
            IVolumeInfo volumeInfo,
            int numberOfWorkers,
            ICaseRootSourceWriter rootSourceWriter,
            ISourceReloader sourceReloader,
            Action<ISearchDefinition, IFileSystem> initArtifacts)
        {
            var searchInfo =
                new SearchInformation(
                    searchDef.LocationInfo.SourceType,
                    fileSystems,
                    scanInfo)
                {
                    FileSystemProvider = fileSystemProvider,
                    Disk = disk,
                    VolumeInfo = volumeInfo,
                    InitialSource = locInfo.HierarchicalFriendlyname,
                    ImageName = locInfo.ImagePath,
                    Platform = searchDef.Platform,
                    EvidenceNumber = locInfo.EvidenceNumber,
                    FileHashListOptions = searchDef.FileHashListOptions
                };

            // Taken from the volume only when both the volume info and its physical geometry are
            // present.
            if (volumeInfo?.PhysicalGeometry != null)
                searchInfo.SectorSize = volumeInfo.PhysicalGeometry.BytesPerSector;
            // Sizes below 512, above 16384 or not a power of two fall back to 512. Example: 4096
            // is kept, while 520 and 32768 become 512.
            if (searchInfo.SectorSize < 512 || searchInfo.SectorSize > 16384 || !MathHelper.IsPowerOfTwo((uint)searchInfo.SectorSize))
                searchInfo.SectorSize = 512;

            InitializeSearch(searchDef, searchInfo.FileSystem, numberOfWorkers);

            // Runs after file system initialization, on the same file system.
            initArtifacts(searchDef, searchInfo.FileSystem);

            // The case writer sees the search info first; its case info and scan are then copied
            // onto it.
            caseWriter.UpdateSearchInfo(searchInfo);
            searchInfo.CaseInfo = caseWriter.CaseInfo;
            searchInfo.Scan = caseWriter.Scan;

            // Reloading happens only when the definition asks for it and it is not a backlog item.
            // The reloaded root becomes OriginalSource, and the returned parent source is passed
            // on to ReloadSources. Every other case goes through SetupRootSource.
            if (searchDef.ReloadSources && searchDef.BacklogItem == BacklogItem.None)
            {
                var (originalSource, parentSource) = sourceReloader.ReloadRootSource(searchInfo, searchDef);
                searchInfo.OriginalSource = originalSource;
                sourceReloader.ReloadSources(searchInfo, searchDef, parentSource);
            }
            else
            {
                SetupRootSource(searchDef, searchInfo, rootSourceWriter);
            }

            caseWriter.ArtifactWriter.UpdateSearchInformation(searchInfo);

            var scanSearchableSource =
                new RootSearchableSource(
                    SearchType.Scan,
                    _platformTransformer.ToApiType(searchDef.Platform),
                    searchDef);

            // The scan hunters get the Scan source; Search gets a root source of the Hunter type
            // for the search-definition hunters.
            hunterSearchManager.ScanSearchableSource = scanSearchableSource;
            hunterSearchManager.Search(searchDef, new RootSearchableSource(
                SearchType.Hunter,
                _platformTransformer.ToApiType(searchDef.Platform),
                searchDef));

            return searchInfo;
        }

        /// <summary>
        /// A definition with a backlog depth above zero and a parent source reuses that parent as
        /// the original source. The Contains check registers the parent's full path among explored
        /// sources only once. Every other definition gets a newly created root source for its
        /// location.
        /// </summary>
        private static void SetupRootSource(ISearchDefinition searchDef, ISearchInformation searchInfo, ICaseRootSourceWriter rootSourceWriter)
        {
            if (searchDef.BacklogDepth > 0 && searchDef.ParentSource != null)
            {
                searchInfo.OriginalSource = searchDef.ParentSource;
                if (!searchInfo.ScanInformation.ExploredSources.Contains(searchDef.ParentSourceFullPath))
                    searchInfo.ScanInformation.ExploredSources.AddSource(searchDef.ParentSourceFullPath, searchDef.ParentSource);
            }
            else
            {
                searchInfo.OriginalSource = rootSourceWriter.CreateRootSource(searchInfo, searchDef, searchDef.LocationInfo);
            }
        }

        /// <summary>
        /// Initializes the file system only when it exists and at least one search type is neither
        /// hash set matching nor unallocated space. Example: [HashSetMatching, UnallocatedSpace]
        /// skips initialization, while any list with another type triggers it. An empty type list
        /// leaves the flag false, so SearchTypes[0] is never read. The file count is started for
        /// the first listed type, even when that type is one of the two skipped ones.
        /// Initialization cannot be cancelled because it is given CancellationToken.None.
        /// </summary>
        void InitializeSearch(ISearchDefinition searchDef, IFileSystem fileSystem, int numberOfWorkers)
        {
            if (fileSystem != null)
            {
                var initFilesystem = false;
                foreach (var searchType in searchDef.SearchTypes)
                {
                    // There are only two workflows that don't need to reinit the filesystem
                    // and those are Unallocated Space carving and Pre-Search Hashing
                    if (searchType != SearchType.HashSetMatching && searchType != SearchType.UnallocatedSpace)
                    {
                        initFilesystem = true;
                        break;
                    }
                }
                if (initFilesystem)
                {
                    _searchStatus.StartSearchTypeFileCount(searchDef.SearchTypes[0], numberOfWorkers);
                    fileSystem.Initialize(_searchStatus.DiscUtilsReporter.Some<IDiscUtilsReporter>(), CancellationToken.None);
                }
            }
        }
    }
}
