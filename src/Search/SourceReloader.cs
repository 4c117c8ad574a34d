/*
 * Rebuilds the scan's map of path keys to sources from sources already stored in the case, so a
 * search can go on from sources recorded earlier. ReloadRootSource runs first. It registers the
 * root evidence and links it to the current scan. It then takes exactly one branch (network,
 * shadow copy, container volume, device or drive, or plain root) to find the source that searching
 * starts from, and reloads hit hashes for that source. ReloadSources then registers block runs and
 * file or folder descendants, building each key from keys already in ExploredSources, so it
 * depends on the root entries being present. All state lives in the ISearchInformation passed in
 * and in the case behind the case writer.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Helpers;
using DiscUtils.IosBackup;

#endregion

namespace Zaldaro.Engine.Common.Search
{
    /// <summary>
    /// All lookups and key building go through the case writer, and each reload writes its keys
    /// into searchInfo.ScanInformation.ExploredSources.
    /// </summary>
    public sealed class SourceReloader : ISourceReloader
    {
        #region Instance members

        /// <summary>
        /// Supplies the source manager, key generator, case data store, source writer and artifact
        /// writer used throughout.
        /// </summary>
        private readonly ICaseWriter _caseWriter;
        private readonly List<ISourceEvidence> _hasFilesReloaded;

        public SourceReloader(ICaseWriter caseWriter)
        {
            _caseWriter = caseWriter;
            _hasFilesReloaded = new List<ISourceEvidence>();
        }

        /// <summary>
        /// Returns the root evidence and the source that searching starts from. That source can be
        /// a descendant of the evidence's source (shadow copy, partition, unpartitioned space, iOS
        /// backup folder) rather than the evidence source itself. Branches are tried in order, and
        /// the first one that matches returns.
        /// </summary>
        public (ISource rootSource, ISourceEvidence sourceEvidence) ReloadRootSource(ISearchInformation searchInfo,
            ISearchDefinition searchDef)
        {
            var manager = _caseWriter.ManagerProvider.Source;
            var sourceEvidence = manager.GetEvidence(searchDef.SourceEvidenceId);
            var source = manager.GetBySourceId(sourceEvidence.SourceId);
            var rootSourceKey = _caseWriter.SourceKeyGenerator.GetRootSourceKey(source);

            // Several search definitions can share one root, so the evidence is added only the
            // first time its root key is seen.
            if (!searchInfo.ScanInformation.ExploredSourceEvidences.Contains(rootSourceKey))
            {
                searchInfo
                    .ScanInformation
                    .ExploredSourceEvidences
                    .AddSourceEvidence(rootSourceKey, sourceEvidence);
            }

            // Links the evidence to the current scan on every call, including calls where the root
            // was already explored.
            _caseWriter.CaseDataStore.ScanEvidence.Add(_caseWriter.Scan.ScanId,
                sourceEvidence.SourceEvidenceId);

            // The stored searching mode is rewritten only when it differs from the one the
            // definition asks for.
            if (sourceEvidence.SearchMode != searchDef.SearchingMode)
            {
                _caseWriter.SourceWriter.UpdateSearchingMode(sourceEvidence, searchDef.SearchingMode);
            }

            // Network roots are keyed by their flat path (see ReloadNetworkSource) and return
            // before the root-key entry below, so a network root never gets a rootSourceKey entry
            // in ExploredSources.
            if (searchInfo.SourceType == SourceType.Network)
            {
                ReloadNetworkSource(searchInfo, source);
                _caseWriter.ArtifactWriter.ReloadHitHashes(source, searchInfo.FileSystem);

                return (source, sourceEvidence);
            }

            // Later branches depend on this entry: ReloadUnpartitionedSource and
            // ReloadVolumeSource look the root up by its SourceId.
            searchInfo.ScanInformation.ExploredSources.AddSource(rootSourceKey, source);

            // Guid.Empty means no shadow copy was chosen. The cast requires LocationInfo to
            // implement IRootSourceLocationInfo and throws InvalidCastException otherwise.
            if (((IRootSourceLocationInfo)searchDef.LocationInfo).VolumeShadowCopyId != Guid.Empty)
            {
                source = ReloadVolumeShadowCopySource(searchInfo, searchDef,
                    source, rootSourceKey);
                _caseWriter.ArtifactWriter.ReloadHitHashes(source, searchInfo.FileSystem);

                return (source, sourceEvidence);
            }

            // Taken only for a container file system that has at least one volume and a non-empty
            // location path. The Path.Any() check protects the Path[0] access in
            // ReloadVolumeSource.
            if (searchInfo.FileSystem is DiscUtils.IContainerFileSystem cfs &&
                cfs.Container.Volumes.Any() &&
                ((IRootSourceLocationInfo)searchDef.LocationInfo).Path.Any())
            {
                source = ReloadVolumeSource(searchInfo, sourceEvidence, searchDef);
                _caseWriter.ArtifactWriter.ReloadHitHashes(source, searchInfo.FileSystem);

                return (source, sourceEvidence);
            }

            // For devices and physical drives the start source is either the unpartitioned-space
            // child or a matching partition.
            if (source.SourceType == SourceType.Device ||
                source.SourceType == SourceType.PhysicalDrive)
            {
                var rootSource = IsUnpartitionedSearch(searchDef)
                    ? ReloadUnpartitionedSource(searchInfo, sourceEvidence)
                    : ReloadPartitionSources(searchInfo, searchDef, source);

                // For an iOS backup the start source moves one level further down, to the backup
                // folder under the chosen partition or unpartitioned source.
                if (((IRootSourceLocationInfo)searchDef.LocationInfo).FileSystem is IIosBackupFileSystem)
                {
                    rootSource = ReloadIosBackupRootSource(searchInfo, searchDef, rootSource);
                }

                _caseWriter.ArtifactWriter.ReloadHitHashes(rootSource, searchInfo.FileSystem);

                return (rootSource, sourceEvidence);
            }

            // Any other root type is itself the start source.
            _caseWriter.ArtifactWriter.ReloadHitHashes(source, searchInfo.FileSystem);

            return (source, sourceEvidence);
        }

        /// <summary>
        /// Must follow ReloadRootSource, because GetSourcePrefix throws when it walks up to a root
        /// that is not registered. Block runs are reloaded whether or not there is a file system.
        /// File and folder sources are reloaded only when a file system exists, since their keys
        /// need its path separator.
        /// </summary>
        public void ReloadSources(ISearchInformation searchInfo, ISearchDefinition searchDef,
            ISourceEvidence sourceEvidence)
        {
            if (IsBlockRun(searchDef.SearchTypes))
            {
                ReloadBlockRunSource(searchInfo);
            }

            if (searchInfo.FileSystem != null)
            {
                if (searchInfo.FileSystem is IIosBackupFileSystem)
                {
                    ReloadIosBackupSources(sourceEvidence, searchInfo);
                }
                else
                {
                    ReloadFileFolderSources(sourceEvidence, searchInfo);
                }
            }
        }

        /// <summary>
        /// Registers the evidence source under searchInfo.Path exactly as given. Unlike
        /// ReloadRootSource, it generates no key, adds no scan-evidence link and reloads no hit
        /// hashes.
        /// </summary>
        public ISource ReloadMemorySource(ISearchInformation searchInfo, ISearchDefinition searchDef)
        {
            var path = searchInfo.Path;
            var manager = _caseWriter.ManagerProvider.Source;
            var sourceEvidence = manager.GetEvidence(searchDef.SourceEvidenceId);
            var source = manager.GetBySourceId(sourceEvidence.SourceId);
            searchInfo.ScanInformation.ExploredSources.AddSource(path, source);

            return source;
        }

        /// <summary>
        /// Returns true when any type is BlockRun or DeletedBlockRun. An empty sequence gives
        /// false.
        /// </summary>
        private static bool IsBlockRun(IEnumerable<SearchType> searchTypes)
        {
            return searchTypes.Any(type => type == SearchType.BlockRun || type == SearchType.DeletedBlockRun);
        }

        /// <summary>
        /// Example: a Custom level with types [MetadataAndText, BlockRun] gives true, but
        /// [BlockRun, MetadataAndText] gives false, because only the first element is compared.
        /// </summary>
        private static bool IsUnpartitionedSearch(ISearchDefinition searchDef)
        {
            // && binds tighter than ||, so the first-type check applies only to Custom. First
            // throws when SearchTypes is empty and the level is Custom.
            return searchDef.SearchLevel == SearchLevel.Unpartitioned ||
                   searchDef.SearchLevel == SearchLevel.Custom &&
                   searchDef.SearchTypes.First().Equals(SearchType.MetadataAndText);
        }

        /// <summary>
        /// Returns the explored path of the nearest ancestor that is not a Folder, since Folder
        /// ancestors are skipped by recursing past them. Ancestors missing from ExploredSources are
        /// reloaded through ReloadParentSource. That method calls back into this one, so a chain of
        /// missing ancestors is resolved top-down until an explored ancestor is reached.
        /// </summary>
        private string GetSourcePrefix(ISource source, ISearchInformation searchInfo,
            IReadOnlyDictionary<SourceTypeId, string> deletedFileIds)
        {
            var explored = searchInfo.ScanInformation.ExploredSources;

            // An explored root would have been found by id one level lower, so reaching a root
            // here means ReloadRootSource has not registered it.
            if (source.ParentSourceId == SourceTypeId.Null)
            {
                throw new SourceReloadingException("Root source has not yet been reloaded");
            }

            var parent = explored.GetBySourceId(source.ParentSourceId);
            if (parent == null)
            {
                parent = ReloadParentSource(source, searchInfo, deletedFileIds);
            }
            if (parent.SourceType == SourceType.Folder)
            {
                return GetSourcePrefix(parent, searchInfo, deletedFileIds);
            }

            var parentPath = explored.GetPathBySource(parent);
            // Strips every "\0"+id occurrence of the parent's deleted-file id from its path, so
            // children are keyed under the plain path. Example: parent path "Root\0x7" with id
            // "x7" gives "Root". Device parents are left unchanged.
            if (parent.SourceType != SourceType.Device &&
                deletedFileIds.TryGetValue(source.ParentSourceId, out var deletedFileId))
            {
                parentPath = parentPath.Replace("\0" + deletedFileId, string.Empty);
            }

            return parentPath;
        }

        /// <summary>
        ///     Reloads parent sources not yet in ExploredSources.
        /// </summary>
        /// <returns>The reloaded parent source</returns>
        private ISource ReloadParentSource(ISource source, ISearchInformation searchInfo,
            IReadOnlyDictionary<SourceTypeId, string> deletedFileIds)
        {
            // Builds the parent's key by resolving the grandparent's prefix first and then
            // appending the parent's Value with the file system separator.
            var parentSource = _caseWriter.ManagerProvider.Source.GetBySourceId(source.ParentSourceId);
            var parentSourcePrefix = GetSourcePrefix(parentSource, searchInfo, deletedFileIds);
            var parentSourcePath = PathHelper.CombinePaths(parentSourcePrefix, searchInfo.FileSystem.FilePathSeparator,
                new[] { parentSource.Value });

            // The parent's key carries the parent's own deleted-file id, as GetSourcePrefix strips it.
            if (deletedFileIds.TryGetValue(parentSource.SourceId, out var deletedFileId))
            {
                parentSourcePath = _caseWriter.SourceKeyGenerator.GetDeletedSourceKey(parentSourcePath, deletedFileId);
            }

            // Registering the parent here means it is found by id on later walks. It also means
            // the Contains check in ReloadFileFolderSources skips it if the loop reaches it
            // afterwards.
            searchInfo.ScanInformation.ExploredSources.AddSource(parentSourcePath, parentSource);

            return parentSource;
        }

        /// <summary>
        /// Picks the direct child of type VolumeShadowCopy whose Value parses to the definition's
        /// GUID. First throws if no child matches. Guid.Parse runs only on VolumeShadowCopy
        /// children, because of the short-circuit, and throws if one of their values is not a GUID.
        /// </summary>
        private ISource ReloadVolumeShadowCopySource(ISearchInformation searchInfo,
            ISearchDefinition searchDef, ISource root, string rootSourceKey)
        {
            var vssSource = _caseWriter.ManagerProvider.Source.GetDirectDescendants(root)
                .First(s => s.SourceType == SourceType.VolumeShadowCopy &&
                            ((IRootSourceLocationInfo)searchDef.LocationInfo).VolumeShadowCopyId
                            .Equals(Guid.Parse(s.Value)));
            // The shadow-copy key is derived from the root key plus the GUID string, so it sits
            // under the root registered earlier.
            var vssSourcePath = _caseWriter.SourceKeyGenerator.GetVolumeShadowCopySourceKey(rootSourceKey,
                vssSource.Value);
            searchInfo.ScanInformation.ExploredSources.AddSource(vssSourcePath, vssSource);

            return vssSource;
        }

        /// <summary>
        /// Registers file slack and uninitialized file areas under keys derived from their parent's
        /// explored path. The parent must be one of the candidate sources in fileSources, otherwise
        /// the indexer throws.
        /// </summary>
        private void ReloadSubFileSources(ISourceEvidence sourceEvidence,
            ISearchInformation searchInfo,
            IDictionary<SourceTypeId, ISource> fileSources)
        {
            var sourceManager = _caseWriter.ManagerProvider.Source;
            var unallocatedSources = sourceManager.GetSourcesBySourceTypeForRoot(
                new List<SourceType> { SourceType.FileSlack, SourceType.UninitializedFileArea },
                sourceEvidence);
            foreach (var unallocatedSource in unallocatedSources)
            {
                var fileSource = fileSources[unallocatedSource.ParentSourceId];
                var path = searchInfo.ScanInformation.ExploredSources.GetPathBySource(fileSource);
                //build key
                string sourceKey;
                switch (unallocatedSource.SourceType)
                {
                    case SourceType.FileSlack:
                        sourceKey = _caseWriter.SourceKeyGenerator.GetFileSlackSourceKey(path);
                        break;
                    case SourceType.UninitializedFileArea:
                        sourceKey = _caseWriter.SourceKeyGenerator.GetUninitializedFileAreaSourceKey(path);
                        break;
                    // The query above asks only for the two handled types, so reaching this case
                    // means the manager returned something else.
                    default:
                        throw new ArgumentOutOfRangeException("Unexpected source type: " +
                                                              unallocatedSource.SourceType);
                }

                //add to source dictionary
                searchInfo.ScanInformation.ExploredSources.AddSource(sourceKey, unallocatedSource);
            }
        }

        /// <summary>
        /// The root's own source is excluded because ReloadRootSource already registered it under
        /// the root key.
        /// </summary>
        private void ReloadFileFolderSources(ISourceEvidence sourceEvidence, ISearchInformation searchInfo)
        {
            var sourceManager = _caseWriter.ManagerProvider.Source;
            var fileCandidateSources = sourceManager.GetSourcesBySourceTypeForRoot(
                new List<SourceType>
                {
                    SourceType.FilesystemFolder,
                    SourceType.DeletedFilesystemFolder,
                    SourceType.Device,
                    SourceType.DeleteFileRecordsFolder
                },
                sourceEvidence)
                .Where(s => s.SourceId != sourceEvidence.SourceId);

            // ToDictionary throws on a duplicate SourceId, as does the attribute dictionary below
            // when one source carries two UniqueDeletedFileId attributes.
            var keyCandidateSources = fileCandidateSources.ToDictionary(s => s.SourceId, s => s);
            // Deleted-file ids for all candidates are fetched in one batch and shared by every
            // GetSourcePrefix call in the loop.
            var fileMetaDataSources =
                sourceManager.GetSourceAttributesBySourceIds(keyCandidateSources.Keys)
                    .Where(sa => sa.Name == SourceAttributeType.UniqueDeletedFileId.ToString());
            var fileMetaDataSourceDictionary =
                fileMetaDataSources.ToDictionary(sa => sa.SourceId, sa => sa.Value);

            // Iteration order does not matter for correctness: a parent not yet registered is
            // reloaded on demand by GetSourcePrefix.
            foreach (var source in keyCandidateSources.Values)
            {
                // The prefix comes from the parent chain, and the source's own FriendlyValue is
                // appended with the separator.
                var prefix = GetSourcePrefix(source, searchInfo, fileMetaDataSourceDictionary);
                var key = _caseWriter.SourceKeyGenerator.GetSourceKeyForPath(source.FriendlyValue, prefix,
                    searchInfo.FileSystem.FilePathSeparator);

                // Applies the same GetDeletedSourceKey step as ReloadParentSource, so the Contains
                // check below matches a parent that was added earlier during a prefix walk.
                if (fileMetaDataSourceDictionary.TryGetValue(source.SourceId, out var deletedFileId))
                {
                    key = _caseWriter.SourceKeyGenerator.GetDeletedSourceKey(key, deletedFileId);
                }
                if (!searchInfo.ScanInformation.ExploredSources.Contains(key))
                {
                    searchInfo.ScanInformation.ExploredSources.AddSource(key, source);
                }
            }
            // Runs last because sub-file keys are read from their parent files' paths, which must
            // already be in ExploredSources.
            ReloadSubFileSources(sourceEvidence, searchInfo, keyCandidateSources);
        }

        /// <summary>
        /// Registers the BlockTextFile and BlockRun children of the original source, each keyed by
        /// its type name under the original source's explored path. The separator is null when
        /// there is no file system.
        /// </summary>
        private void ReloadBlockRunSource(ISearchInformation searchInfo)
        {
            var runs =
                _caseWriter.ManagerProvider.Source.GetDirectDescendants(searchInfo.OriginalSource)
                    .Where(s => s.SourceType == SourceType.BlockTextFile || s.SourceType == SourceType.BlockRun);
            foreach (var source in runs)
            {
                var path = searchInfo.ScanInformation.ExploredSources.GetPathBySource(searchInfo.OriginalSource);
                var key = _caseWriter.SourceKeyGenerator.GetSourceKeyForPath(source.SourceType.ToString(), path,
                    searchInfo.FileSystem?.FilePathSeparator);
                searchInfo.ScanInformation.ExploredSources.AddSource(key, source);
            }
        }

        /// <summary>
        /// The device must already be explored by SourceId, which the root entry in
        /// ReloadRootSource provides. First throws if the device has no UnpartitionedSpace child.
        /// </summary>
        private ISource ReloadUnpartitionedSource(ISearchInformation searchInfo, ISourceEvidence sourceEvidence)
        {
            var exploredSources = searchInfo.ScanInformation.ExploredSources;
            var deviceSource = exploredSources.GetBySourceId(sourceEvidence.SourceId);
            var unpartitionedSource =
                _caseWriter.ManagerProvider.Source.GetDirectDescendants(deviceSource)
                    .First(s => s.SourceType == SourceType.UnpartitionedSpace);
            // The key uses the fixed name "Unpartitioned Space" under the device source.
            var unpartitionedSourceKey = _caseWriter.SourceKeyGenerator.GetSourceKeyForPath("Unpartitioned Space",
                deviceSource, searchInfo.FileSystem?.FilePathSeparator);
            exploredSources.AddSource(unpartitionedSourceKey, unpartitionedSource);

            return unpartitionedSource;
        }

        /// <summary>
        /// Returns the partition whose Value or FriendlyValue equals the definition's VolumeId. On
        /// the way, every Volume child of the root is registered, not just the match.
        /// </summary>
        private ISource ReloadPartitionSources(ISearchInformation searchInfo, ISearchDefinition searchDef,
            ISource rootSource)
        {
            var exploredSources = searchInfo.ScanInformation.ExploredSources;
            var rootSourceKey =
                _caseWriter.SourceKeyGenerator.GetSourceKeyForPath(
                    ((IRootSourceLocationInfo)searchDef.LocationInfo).VolumeId, rootSource,
                    searchInfo.FileSystem?.FilePathSeparator);

            // If an earlier call already registered this partition, the cached source is returned
            // and no children are queried.
            if (exploredSources.Contains(rootSourceKey))
            {
                return exploredSources.GetSourceByPath(rootSourceKey);
            }

            var volumeId = ((IRootSourceLocationInfo)searchDef.LocationInfo).VolumeId;
            var partitionSources =
                _caseWriter.ManagerProvider.Source.GetDirectDescendants(rootSource)
                    .Where(s => s.SourceType == SourceType.Volume)
                    .ToList();

            // A root with no Volume children is searched directly, so the root itself is returned.
            if (!partitionSources.Any())
            {
                return rootSource;
            }

            ISource volumeSource = null;
            foreach (var source in partitionSources)
            {
                var sourceKey = _caseWriter.SourceKeyGenerator.GetSourceKeyForPath(source.Value, rootSource,
                    searchInfo.FileSystem?.FilePathSeparator);
                exploredSources.AddSource(sourceKey, source);
                if (source.Value == volumeId || source.FriendlyValue == volumeId)
                {
                    volumeSource = source;
                }
            }

            // Volume children exist but none matches VolumeId.
            if (volumeSource == null)
            {
                throw new SourceReloadingException("Partition source was not found.");
            }

            return volumeSource;
        }

        /// <summary>
        /// Uses Path[0] as the id of a volume folder inside the selected partition. It registers
        /// the partition's VolumeFilesystemFolder children but returns the partition, not the
        /// matching folder.
        /// </summary>
        private ISource ReloadVolumeSource(
            ISearchInformation searchInfo,
            ISourceEvidence sourceEvidence,
            ISearchDefinition searchDef)
        {
            var exploredSources = searchInfo.ScanInformation.ExploredSources;
            var rootSource = exploredSources.GetBySourceId(sourceEvidence.SourceId);
            var volumeId = ((IRootSourceLocationInfo)searchDef.LocationInfo).Path[0];
            var rootSourceKey = _caseWriter.SourceKeyGenerator.GetSourceKeyForPath(
                ((IRootSourceLocationInfo)searchDef.LocationInfo).VolumeId, rootSource,
                searchInfo.FileSystem.FilePathSeparator);
            // Built the same way as the folder keys in the loop below, so the Contains check
            // detects a previous run of this method.
            var volumeSourceKey =
                _caseWriter.SourceKeyGenerator.GetSourceKeyForPath(volumeId, rootSourceKey,
                    searchInfo.FileSystem.FilePathSeparator);

            if (exploredSources.Contains(volumeSourceKey))
            {
                // Already reloaded: ReloadPartitionSources returns the partition from its own
                // cache, and no folders are re-registered.
                return ReloadPartitionSources(searchInfo, searchDef, rootSource);
            }

            var partitionSource = ReloadPartitionSources(searchInfo, searchDef, rootSource);

            var volumeDirectories =
                _caseWriter.ManagerProvider.Source.GetDirectDescendants(partitionSource)
                    .Where(s => s.SourceType == SourceType.VolumeFilesystemFolder);

            ISource matchingSource = null;
            foreach (var source in volumeDirectories)
            {
                var sourceKey = _caseWriter.SourceKeyGenerator.GetSourceKeyForPath(source.Value, rootSourceKey,
                    searchInfo.FileSystem.FilePathSeparator);
                exploredSources.AddSource(sourceKey, source);
                if (source.Value == volumeId)
                {
                    matchingSource = source;
                }
            }

            // Every volume folder stays registered even when this throws, because the loop adds
            // them before the match is checked.
            if (matchingSource == null)
            {
                throw new SourceReloadingException("Volume source was not found.");
            }

            return partitionSource;
        }

        /// <summary>
        /// Moves the start source from the device level to the folder holding the iOS backup. The
        /// root is kept when the location's file system is not an iOS backup or the backup sits at
        /// the root.
        /// </summary>
        private ISource ReloadIosBackupRootSource(ISearchInformation searchInfo, ISearchDefinition searchDef,
            ISource rootSource)
        {
            var fileSystem = ((IRootSourceLocationInfo)searchDef.LocationInfo).FileSystem;
            if (!(fileSystem is IIosBackupFileSystem iosBackupFileSystem))
            {
                return rootSource;
            }

            // A container path made only of separators, for example "/", trims to empty and counts
            // as the root.
            if (iosBackupFileSystem.OriginalBackupContainer.Path.Trim(searchInfo.FileSystem.FilePathSeparator) ==
                string.Empty)
            {
                return rootSource;
            }

            var sourceManager = _caseWriter.ManagerProvider.Source;

            // The folder's Value is compared with the untrimmed container path, and only a
            // DeletedFilesystemFolder child qualifies.
            var backupSource = sourceManager.GetDirectDescendants(rootSource)
                .FirstOrDefault(s => s.SourceType == SourceType.DeletedFilesystemFolder &&
                                     s.Value == iosBackupFileSystem.OriginalBackupContainer.Path);

            if (backupSource == null)
            {
                throw new SourceReloadingException("Trying to reload iOS Backup without a backup folder source");
            }

            // Attributes are read for the backup folder alone, which is the only id
            // GetSourcePrefix and the lookup below need here.
            var fileMetaDataSourceDictionary = sourceManager.GetSourceAttributes(backupSource)
                .Where(sa => sa.Name == SourceAttributeType.UniqueDeletedFileId.ToString())
                .ToDictionary(sa => sa.SourceId, sa => sa.Value);

            var prefix = GetSourcePrefix(backupSource, searchInfo, fileMetaDataSourceDictionary);
            var key = _caseWriter.SourceKeyGenerator.GetSourceKeyForPath(backupSource.Value, prefix,
                searchInfo.FileSystem.FilePathSeparator);

            if (fileMetaDataSourceDictionary.TryGetValue(backupSource.SourceId, out var deletedFileId))
            {
                key = _caseWriter.SourceKeyGenerator.GetDeletedSourceKey(key, deletedFileId);
            }

            searchInfo.ScanInformation.ExploredSources.AddSource(key, backupSource);

            return backupSource;
        }

        /// <summary>
        /// Keys come from each source's friendly tree path with the original source's path cut off,
        /// placed under FileFolderSourcePrefix, rather than from a parent-prefix walk. Unlike
        /// ReloadFileFolderSources, there is no Contains check, no DeleteFileRecordsFolder and no
        /// sub-file pass.
        /// </summary>
        private void ReloadIosBackupSources(ISourceEvidence rootSourceEvidence, ISearchInformation searchInfo)
        {
            if (!(searchInfo.FileSystem is IIosBackupFileSystem))
            {
                throw new SourceReloadingException("Trying to reload IosBackup sources on a non-ios backup filesystem");
            }

            var sourceManager = _caseWriter.ManagerProvider.Source;

            var fileCandidateSources = sourceManager.GetSourcesBySourceTypeForRoot(
                new List<SourceType>
                {
                    SourceType.FilesystemFolder,
                    SourceType.DeletedFilesystemFolder,
                    SourceType.Device
                },
                rootSourceEvidence)
                .Where(s => s.SourceId != rootSourceEvidence.SourceId)
                .ToArray();

            // Ids are gathered once so deleted-file ids for all candidates come from a single
            // attribute query.
            var keyCandidateSources = fileCandidateSources.Select(s => s.SourceId).ToArray();
            var fileMetaDataSourceDictionary = sourceManager.GetSourceAttributesBySourceIds(keyCandidateSources)
                .Where(sa => sa.Name == SourceAttributeType.UniqueDeletedFileId.ToString())
                .ToDictionary(sa => sa.SourceId, sa => sa.Value);

            var tree = sourceManager.GetSourceTreeByRootId(rootSourceEvidence.SourceId);

            // The original source's friendly path is the part removed from every candidate path
            // below.
            var originalSourcePath = tree.GetFriendlyPath(searchInfo.OriginalSource,
                searchInfo.FileSystem.FilePathSeparator.ToString());

            foreach (var s in fileCandidateSources)
            {
                var sourcePath = tree.GetFriendlyPath(s, searchInfo.FileSystem.FilePathSeparator.ToString());
                var trimmedSourcePath =
                    TrimOriginalSourceFromPath(sourcePath, originalSourcePath, searchInfo.FileSystem.FilePathSeparator);
                var key = _caseWriter.SourceKeyGenerator.GetSourceKeyForPath(trimmedSourcePath,
                    searchInfo.FileFolderSourcePrefix,
                    searchInfo.FileSystem.FilePathSeparator);

                if (fileMetaDataSourceDictionary.TryGetValue(s.SourceId, out var deletedFileId))
                {
                    key = _caseWriter.SourceKeyGenerator.GetDeletedSourceKey(key, deletedFileId);
                }

                searchInfo.ScanInformation.ExploredSources.AddSource(key, s);
            }
        }

        /// <summary>
        /// Example: "A/B/C" with original "A/B" and separator '/' gives "C". A path that does not
        /// start with the original is returned unchanged. An empty original matches at index 0, so
        /// only leading separators are removed.
        /// </summary>
        private string TrimOriginalSourceFromPath(string sourcePath, string originalSourcePath, char pathSeparator)
        {
            return sourcePath.IndexOf(originalSourcePath) != 0
                ? sourcePath
                : sourcePath.Substring(originalSourcePath.Length).TrimStart(pathSeparator);
        }

        /// <summary>
        /// Drops the first InitialSource.Length characters of the root's flat path and keys the
        /// root by the remainder. For example, an initial source of 10 characters on a 25-character
        /// flat path keeps the last 15. Substring throws if the flat path is shorter than
        /// InitialSource.
        /// </summary>
        private void ReloadNetworkSource(ISearchInformation searchInfo, ISource rootSource)
        {
            var path = _caseWriter.ManagerProvider.Source.GetFlatSourcePathById(rootSource.SourceId)
                .Substring(searchInfo.InitialSource.Length);
            searchInfo.ScanInformation.ExploredSources.AddSource(path, rootSource);
        }

        #endregion
    }
}
