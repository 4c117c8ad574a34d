/*
 * Searches the cluster runs of a file system, such as unallocated space, by streaming each run of
 * the volume through a stream searcher and recording progress and a case source for them.
 * SearchBlockRuns first resolves or creates the case source for the search type, which also
 * repoints searchInfo at that source. It then fetches the runs through the supplied delegate and
 * adds up their byte size. That total is written as the source's logical size and set as the
 * status total before any bytes are searched. A failure while fetching the runs ends the call
 * early. A failure while searching is logged and abandons the remaining runs.
 */
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Metadata.Ids;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.SearchStatus;
using Zaldaro.Logging;
using Zaldaro.Utilities.Helpers;
using System.Collections.Generic;
using System.IO;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class BlockRunSearcher : IBlockRunSearcher
    {
        private readonly ICaseWriter _caseWriter;
        private readonly SearchStatusController _searchStatus;
        private readonly IStreamSearcher _streamSearcher;
        
        public BlockRunSearcher(
            ICaseWriter caseWriter,
            SearchStatusController searchStatus,
            IStreamSearcher streamSearcher)
        {
            _caseWriter = caseWriter;
            _searchStatus = searchStatus;
            _streamSearcher = streamSearcher;
        }

        public void SearchBlockRuns(
            IFileSystem fileSystem,
            ISearchInformation searchInfo,
            ISearchDefinition searchDefinition,
            IVolumeInfo volInfo,
            System.Func<IReadOnlyList<Range<long, long>>> getRunsToSearch,
            SearchType searchType,
            SourceType sourceType)
        {
            long totalClusterSlackBytes = 0;
            IReadOnlyList<Range<long, long>> clusterRuns;
            long clusterSize = fileSystem.ClusterSize;
            // This runs before the runs are fetched, so searchInfo.CurrentSource and Path are
            // already switched to the block-run source even if fetching the runs fails below.
            ISource unallocatedClusters = GetBlockRunSource(searchInfo, fileSystem, searchType, sourceType);

            try
            {
                _searchStatus.UpdateSearcherThreadStatus("Scanning for " + sourceType.ToString());
                // The delegate is called exactly once. Its result is used both for the size total
                // and for the search loop, so both work from the same list of runs.
                clusterRuns = getRunsToSearch();
            }
            catch (System.Exception e)
            {
                Logger.Error("Error occurred while retrieving the list of " + sourceType.ToString(), e);
                return;
            }

            // Each run's Count is a number of clusters. For example, runs of 10 and 5 clusters
            // with a 4096-byte cluster size give 15 × 4096 = 61440 bytes.
            foreach (Range<long, long> r in clusterRuns)
            {
                totalClusterSlackBytes += r.Count * clusterSize;
            }

            // The size attribute is added only when a source was obtained and sources are not
            // being reloaded. The status total below is set in either case.
            if ((unallocatedClusters != null) && (!searchDefinition.ReloadSources))
            {
                _caseWriter.SourceWriter.AddAttributeToSource(unallocatedClusters,
                    SourceAttributeType.LogicalFileSize,
                    totalClusterSlackBytes.ToString());
            }

            _searchStatus.SetTotalNumBytes(searchInfo.Type, totalClusterSlackBytes);

            try
            {
                // Ownership.Dispose makes the wrapper dispose the underlying volume stream when
                // the using block ends. The wrapper is shared by every run in the loop.
                using (var volStream = new ThreadSafeRefCountStream(volInfo.Content.GetStream(),
                    Ownership.Dispose))
                {
                    // The cluster offset of each run is converted to a byte offset within the
                    // volume. The length searched is Count × clusterSize, matching the total
                    // computed above. Ownership.None stops the searcher from disposing the shared
                    // stream between runs.
                    foreach (Range<long, long> r in clusterRuns)
                    {
                        long blockRunByteOffset = fileSystem.GetClusterByteOffset(r.Offset);
                        _streamSearcher.SearchStream(volStream,
                            null,
                            searchInfo,
                            blockRunByteOffset,
                            r.Count*clusterSize,
                            new List<HuntStatusId>(), Ownership.None);
                    }
                }
            }
            catch (System.Exception e)
            {
                Logger.Error("Error occurred while searching " + sourceType.ToString(), e);
            }
        }

        /// <summary>
        /// The source path is the search info's file and folder prefix, the file system separator
        /// and the search type's name. An already explored source at that path is reused; otherwise
        /// a new source named after the source type is created under the current source and
        /// registered at that path, so later calls find it. A null result leaves searchInfo
        /// unchanged and is returned as null.
        /// </summary>
        private ISource GetBlockRunSource(
            ISearchInformation searchInfo,
            IFileSystem fileSystem,
            SearchType searchType,
            SourceType sourceType)
        {
            ISource result;
            string fileFolderPrefix = searchInfo.FileFolderSourcePrefix;
            string sourcePath = PathHelper.CombinePaths(fileFolderPrefix, fileSystem.FilePathSeparator,
                searchType.ToString());

            if (searchInfo.ScanInformation.ExploredSources.Contains(sourcePath))
            {
                result = searchInfo.ScanInformation.ExploredSources.GetSourceByPath(sourcePath);
            }
            else
            {
                result = _caseWriter.SourceWriter.CreateSource(searchInfo.CurrentSource, sourceType,
                    sourceType.ToString());

                if (result != null)
                {
                    searchInfo.ScanInformation.ExploredSources.AddSource(sourcePath, result);
                }
            }

            if (result != null)
            {
                searchInfo.CurrentSource = result;
                searchInfo.Path = sourcePath;
            }

            return result;
        }
    }
}
