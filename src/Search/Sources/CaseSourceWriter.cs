/*
 * Records case sources for scanned items and returns them: root sources for a search location,
 * child sources for file system entries, and synthetic slack-space and uninitialized-area
 * children. Path-based legacy calls are passed straight to another writer. Each search keeps an
 * ExploredSources map keyed by source path, and a source already in it is returned instead of
 * being written again. New entry sources are created under a shared lock: the parent is resolved
 * first, and that step can call back into CreateSourceForEntry for missing ancestors, then the
 * write runs inside a data-store BeginUpdate/EndUpdate bracket. Root creation also makes sure the
 * root ancestor has a source evidence record for this scan, and it writes accessibility for the
 * returned source.
 */
using Zaldaro.AtlasIntegration.Api;
using Zaldaro.Axiom.Api.Translators;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api;
using Zaldaro.Axiom.Model.Case.Api.Scan;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Data;
using Zaldaro.Engine.Common.AccessibilityFilters;
using Zaldaro.Engine.Common.SearchDefinitions;
using Zaldaro.Engine.Common.Search.Sources.Legacy;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Engine.Features.Hasher;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Application.Search.Locations;
using Zaldaro.Io.Filesystems.Api;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Manager.Attachments;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Helpers;
using Zaldaro.Contracts;
using DiscUtils;
using DiscUtils.Ntfs.Entries;
using Zaldaro.Utilities.Monads;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal sealed class CaseSourceWriter : ICaseSourceWriter, ICaseRootSourceWriter, IDisposable, ILegacyCaseSourceWriter
    {
        /// <summary>
        /// Injected rather than created here, so every writer given the same object shares the
        /// check-and-create critical section in CreateSourceForEntry.
        /// </summary>
        private readonly object _sourceWritingLock;
        private readonly IManagerProvider _managerProvider;
        private readonly IDataStore _caseDataStore;
        private readonly ICaseInfo _caseInfo;
        private readonly ISourceKeyGenerator _sourceKeyGenerator;
        private readonly ISourcePathProvider _sourcePathProvider;
        private readonly IAccessibilityWriter _accessibilityWriter;
        private readonly IScan _scan;
        private readonly IRootSourceLocationFactory _rootSourceLocationFactory;
        private readonly IParentSourceProvider _parentSourceProvider;
        private readonly ILocationToSourceConverter _locationToSourceConverter;
        private readonly IRootSourceFactory _rootSourceFactory;
        private readonly ISourcePathSanitizer _sourcePathSanitizer;
        private readonly ISourceCreator _sourceCreator;
        private readonly ILegacyCaseSourceWriter _legacyCaseSourceWriter;

        public CaseSourceWriter(object sourceWritingLock, ILogger logger, IManagerProvider managerProvider, IDataStore caseDataStore,
            ICaseInfo caseInfo, IScan scan, ISourceKeyGenerator sourceKeyGenerator, ISourcePathProvider sourcePathProvider,
            IAccessibilityWriter accessibilityWriter, IReadOnlyCollection<ISourceNameSanitizer> sourceNameSanitizers,
            IContentHasher contentHasher, IRootSourceLocationFactory rootSourceLocationFactory,
            IRootSourceFactory rootSourceFactory, ILocationToSourceConverter locationToSourceConverter,
            ISourcePathSanitizer sourcePathSanitizer, ILegacyCaseSourceWriter legacyCaseSourceWriter,
            ISourceCreator sourceCreator)
        {
            Contract.RequireNotNull(sourceWritingLock, nameof(sourceWritingLock));
            Contract.RequireNotNull(logger, nameof(logger));
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(caseDataStore, nameof(caseDataStore));
            Contract.RequireNotNull(caseInfo, nameof(caseInfo));
            Contract.RequireNotNull(scan, nameof(scan));
            Contract.RequireNotNull(sourceKeyGenerator, nameof(sourceKeyGenerator));
            Contract.RequireNotNull(sourcePathProvider, nameof(sourcePathProvider));
            Contract.RequireNotNull(accessibilityWriter, nameof(accessibilityWriter));
            Contract.RequireNotNull(sourceNameSanitizers, nameof(sourceNameSanitizers));
            Contract.RequireNotNull(contentHasher, nameof(contentHasher));
            Contract.RequireNotNull(rootSourceLocationFactory, nameof(rootSourceLocationFactory));
            Contract.RequireNotNull(rootSourceFactory, nameof(rootSourceFactory));
            Contract.RequireNotNull(locationToSourceConverter, nameof(locationToSourceConverter));
            Contract.RequireNotNull(sourcePathSanitizer, nameof(sourcePathSanitizer));
            Contract.RequireNotNull(legacyCaseSourceWriter, nameof(legacyCaseSourceWriter));
            Contract.RequireNotNull(sourceCreator, nameof(sourceCreator));

            _sourceWritingLock = sourceWritingLock;
            _managerProvider = managerProvider;
            _caseDataStore = caseDataStore;
            _caseInfo = caseInfo;
            _scan = scan;
            _sourceKeyGenerator = sourceKeyGenerator;
            _sourcePathProvider = sourcePathProvider;
            _accessibilityWriter = accessibilityWriter;
            _rootSourceLocationFactory = rootSourceLocationFactory;
            _locationToSourceConverter = locationToSourceConverter;
            _sourcePathSanitizer = sourcePathSanitizer;
            _rootSourceFactory = rootSourceFactory;
            _sourceCreator = sourceCreator;

            // Both providers receive a CreateSourceForEntry overload as a callback. A missing
            // parent or deleted ancestor is therefore created through the same lookup, lock and
            // write path as the entry itself.
            var deletedSourceProvider = new DeletedSourceProvider(CreateSourceForEntry);

            _parentSourceProvider = new ParentSourceProvider(logger, deletedSourceProvider, managerProvider, accessibilityWriter, _sourcePathSanitizer, CreateSourceForEntry);
            _legacyCaseSourceWriter = legacyCaseSourceWriter;
        }

        public void Dispose() { }

        /// <summary>
        /// A root source at the computed location is reused if present. Otherwise it is built by
        /// the root source factory and its topmost ancestor gets a source evidence record. Image or
        /// Physical locations may then be swapped for a location-specific source before
        /// accessibility is written.
        /// </summary>
        public ISource CreateRootSource(ISearchInformation searchInfo, ISearchDefinition searchDef, ILocationInfo locationInfo)
        {
            ISource source;
            var rootSourceLocation = _rootSourceLocationFactory.CreateLocation(searchInfo, locationInfo);

            if (searchInfo.SourceExists(rootSourceLocation.Location))
            {
                source = searchInfo.GetSourceByPath(rootSourceLocation.Location);
            }
            else
            {
                source = _rootSourceFactory.CreateRootSource(searchInfo, searchDef, locationInfo, rootSourceLocation, CreateSourceForEntry);
                // The factory may return a descendant rather than a root, for example an entry
                // inside an image. Evidence is therefore attached to the ancestor whose
                // ParentSourceId is empty.
                var rootSource = GetRootSource(source);
                var rootSourcePath = searchInfo.ScanInformation.ExploredSources.GetPathBySource(rootSource);

                // Evidence is looked up or created only once per root path per scan. Later
                // searches on the same root skip this block.
                if (!searchInfo.ScanInformation.ExploredSourceEvidences.Contains(rootSourcePath))
                {
                    var sourceEvidence = _managerProvider.Source.GetEvidenceBySource(rootSource).FirstOrDefault();

                    // An existing evidence record is reused only when its id matches the search
                    // definition. For example, stored evidence with id A and a definition carrying
                    // id B leads to a new record with id B being created and added to the case
                    // info.
                    if (sourceEvidence == null || searchDef.SourceEvidenceId != sourceEvidence.SourceEvidenceId)
                    {
                        sourceEvidence = _managerProvider.Source.CreateSourceEvidence(rootSource,
                                                                                      searchInfo.EvidenceNumber,
                                                                                      rootSource.Value,
                                                                                      searchDef.SearchingMode,
                                                                                      _scan,
                                                                                      searchDef.SourceEvidenceId);

                        _managerProvider.Source.AddToCaseInfo(_caseInfo, sourceEvidence);
                    }

                    // Registers whichever evidence was kept, stored or new, so the guard above
                    // skips this root next time.
                    searchInfo.ScanInformation.ExploredSourceEvidences.AddSourceEvidence(rootSourcePath, sourceEvidence);
                }
            }

            // Runs for both reused and new sources, so a repeated search with an Atlas item adds
            // the title and id attributes again.
            if (searchDef.AtlasItem != null)
            {
                AddAttributeToSource(source, SourceAttributeType.AtlasEvidenceTitle, searchDef.AtlasItem.Title);
                AddAttributeToSource(source, SourceAttributeType.AtlasEvidenceId, searchDef.AtlasItem.Id.ToString());
            }

            // Only Image and Physical location types are converted. If the converter yields
            // nothing, Else falls back to the source itself.
            var returnSource = CreateSourceIfPhysicalOrImage(searchInfo.ScanInformation.ExploredSources, locationInfo, rootSourceLocation.LocationSourceType, source);
            // The parent is null because the returned source is treated as a root for
            // accessibility purposes.
            _accessibilityWriter.WriteSourceAccessibility(null, returnSource, searchInfo.FileSystem);

            return returnSource;
        }

        public ISourceEvidence UpdateSearchingMode(ISourceEvidence sourceEvidence, SearchingMode searchingMode)
        {
            // Only the searching mode changes. The evidence number and location are passed back
            // unchanged, and the manager's returned record replaces the caller's.
            return _managerProvider.Source.UpdateSourceEvidence(sourceEvidence, sourceEvidence.EvidenceNumber, sourceEvidence.Location, searchingMode);
        }

        /// <summary>
        /// Directories become ChildFolder sources and everything else becomes File sources. The entry
        /// must exist, otherwise the contract fails.
        /// </summary>
        public ISource CreateSourceForEntry(ISearchInformation searchInfo, IFileSystemEntry entry)
        {
            Contract.Require(entry.Exists(), $"Can not create source for non-existing entry {entry}.");

            var sourceType = entry is IDirectory ? SourceType.ChildFolder : SourceType.File;
            return CreateSourceForEntry(searchInfo, entry, sourceType);
        }

        public ISource CreateSourceForImage(ISearchInformation searchInfo, IFile imageFile)
        {
            // The source type is always Image here, whatever kind of entry the file would
            // otherwise be classified as.
            Contract.Require(imageFile.Exists(), $"Can not create Image source for non-existing entry {imageFile}.");

            return CreateSourceForEntry(searchInfo, imageFile, SourceType.Image);
        }

        public ISource CreateFileSlackSource(ISearchInformation searchInfo, ISource parent)
        {
            // The slack key is derived from the parent's explored-source key, so the parent must
            // already be registered in ExploredSources.
            var parentSourceKey = searchInfo.ScanInformation.ExploredSources.GetPathBySource(parent);
            var fileSlackSourceKey = _sourceKeyGenerator.GetFileSlackSourceKey(parentSourceKey);

            // Makes the call idempotent per parent: a second request returns the first slack
            // source rather than adding a duplicate child.
            if (searchInfo.ScanInformation.ExploredSources.Contains(fileSlackSourceKey))
            {
                return searchInfo.ScanInformation.ExploredSources.GetSourceByPath(fileSlackSourceKey);
            }

            // Value and display name are both the enum name, and it also becomes the last segment
            // of the formatted child path.
            var fileSlackSource = CreateSource(parent, SourceType.FileSlackSpace, SourceType.FileSlackSpace.ToString());
            searchInfo.ScanInformation.ExploredSources.AddSource(fileSlackSourceKey, fileSlackSource);

            return fileSlackSource;
        }

        public ISource CreateUninitializedFileAreaSource(ISearchInformation searchInfo, ISource parent)
        {
            var parentSourceKey = searchInfo.ScanInformation.ExploredSources.GetPathBySource(parent);
            // Follows the same derive-key, reuse-or-create pattern as CreateFileSlackSource, but
            // uses a separate key so both areas can exist under one parent.
            var uninitializedFileAreaSourceKey = _sourceKeyGenerator.GetUninitializedFileAreaSourceKey(parentSourceKey);

            if (searchInfo.ScanInformation.ExploredSources.Contains(uninitializedFileAreaSourceKey))
            {
                return searchInfo.ScanInformation.ExploredSources.GetSourceByPath(uninitializedFileAreaSourceKey);
            }

            var uninitializedFileAreaSource = CreateSource(parent, SourceType.UninitializedFileAreaSpace, SourceType.UninitializedFileAreaSpace.ToString());
            searchInfo.ScanInformation.ExploredSources.AddSource(uninitializedFileAreaSourceKey, uninitializedFileAreaSource);

            return uninitializedFileAreaSource;
        }

        /// <summary>
        /// Appends a child under the parent using the parent's flat path plus the value. Nothing is
        /// recorded in ExploredSources here, so callers that need deduplication register the result
        /// themselves, as the slack and uninitialized-area methods do.
        /// </summary>
        public ISource CreateSource(ISource parent, SourceType sourceType, string value)
        {
            var parentSourcePath = _managerProvider.Source.GetFlatSourcePathById(parent.SourceId);
            var source = _managerProvider.Source.AddChildSource(parent, sourceType, value, value,
                                                                _sourcePathProvider.FormatChildSourcePath(parentSourcePath, value, sourceType));
            // The file system is null because these children are not backed by a file system
            // entry.
            _accessibilityWriter.WriteSourceAccessibility(parent, source, null);

            return source;
        }

        public ISource CreateSourceForHiberfil(ISearchInformation searchInfo, string path)
        {
            return _legacyCaseSourceWriter.CreateSourceForHiberfil(searchInfo, path);
        }

        public ISourceEvidence CreateSourceEvidence(ISource source, string evidenceNumber, string location,
                                                    SearchingMode searchMode, Guid sourceEvidenceGuid)
        {
            // Writes straight to the case data store, bypassing the manager. The evidence row is
            // added first because its SourceEvidenceId is needed to link it to this writer's scan
            // on the next line.
            var sourceEvidence = _caseDataStore.SourceEvidence.Add(source, evidenceNumber, location, searchMode, sourceEvidenceGuid);
            _caseDataStore.ScanEvidence.Add(_scan.ScanId, sourceEvidence.SourceEvidenceId);

            return sourceEvidence;
        }

        public void AddAttributeToSource(ISource source, SourceAttributeType type,  string attributeValue)
        {
            _managerProvider.Source.AddSourceAttribute(source, type, attributeValue);
        }



        #region Legacy Functionality
        /// <summary>
        /// Everything in this region is forwarded unchanged to the injected legacy writer; no
        /// lookup or locking happens here.
        /// </summary>
        public ISource CreateSourceForFile(ISearchInformation searchInfo, string path)
        {
            return _legacyCaseSourceWriter.CreateSourceForFile(searchInfo, path);
        }

        public ISource CreateSourceForDirectory(ISearchInformation searchInfo, string path)
        {
            return _legacyCaseSourceWriter.CreateSourceForDirectory(searchInfo, path);
        }



        public ISource CreateSourceForImage(ISearchInformation searchInfo, string path)
        {
            return _legacyCaseSourceWriter.CreateSourceForImage(searchInfo, path);
        }

        public ISource CreateSourceWithoutMetadata(ISearchInformation searchInfo, string path, SourceType sourceType)
        {
            return _legacyCaseSourceWriter.CreateSourceWithoutMetadata(searchInfo, path, sourceType);
        }

        public ISource CreateSourceWithoutMetadata(ISearchInformation searchInfo, string path, SourceType sourceType,
            IDeletedFileSystemEntry deletedEntry)
        {
            return _legacyCaseSourceWriter.CreateSourceWithoutMetadata(searchInfo, path, sourceType, deletedEntry);
        }

        public void CompleteSourceMetadata(ISearchInformation searchInfo, string path, SourceType sourceType)
        {
            _legacyCaseSourceWriter.CompleteSourceMetadata(searchInfo, path, sourceType);
        }

        public void CompleteSourceMetadata(ISearchInformation searchInfo, string path, SourceType sourceType, IDeletedFileSystemEntry deletedEntry)
        {
            _legacyCaseSourceWriter.CompleteSourceMetadata(searchInfo, path, sourceType, deletedEntry);
        }

        public ISource CreateSourceForDeleted(ISearchInformation searchInfo, IDeletedFileSystemEntry deletedFile, SourceType sourceType)
        {
            return _legacyCaseSourceWriter.CreateSourceForDeleted(searchInfo, deletedFile, sourceType);
        }

        public void CompleteSourceMetadata(ISource source, IMftOnlyFileSystemEntry entry)
        {
            _legacyCaseSourceWriter.CompleteSourceMetadata(source, entry);
        }
        #endregion Legacy Functionality


        #region Private Helpers
        /// <summary>
        /// Explored keys may be stored with or without a separating backslash at either end. For a
        /// key of Users\Docs this tries Users\Docs, then \Users\Docs, then Users\Docs\, and returns
        /// the first one that is registered, or null.
        /// </summary>
        private static ISource FindExistingExploredSource(ISearchInformation searchInfo, string fullPathSourceKey)
        {
            var fullPathWithLeadingSlash = $"\\{fullPathSourceKey}";
            var fullPathWithTrailingSlash = $"{fullPathSourceKey}\\";

            foreach (var sk in new[] { fullPathSourceKey, fullPathWithLeadingSlash, fullPathWithTrailingSlash })
            {
                if (searchInfo.ScanInformation.ExploredSources.Contains(sk))
                {
                    return searchInfo.ScanInformation.ExploredSources.GetSourceByPath(sk);
                }
            }

            return null;
        }

        /// <summary>
        /// Shared by both public entry methods and by the parent and deleted-source providers
        /// through their callbacks. It returns an existing source whenever one is registered and
        /// creates at most one new source per key.
        /// </summary>
        private ISource CreateSourceForEntry(ISearchInformation searchInfo, IFileSystemEntry entry, SourceType sourceType)
        {
            Contract.Require(entry.Exists(), $"Can not create source for non-existing entry {entry} ({entry.Path}).");

            // case of the root image
            if (string.Equals(entry.Path, string.Empty, StringComparison.Ordinal))
            {
                return searchInfo.OriginalSource;
            }

            var (fullPath, parentPath, caseSensitiveName, fullPathSourceKey) = _sourcePathSanitizer.CalculateEntrySourcePath(searchInfo, entry);

            {
                // This lookup runs without the lock and tolerates the leading- or trailing-slash
                // key variants, so already-explored entries return without contention.
                var existingSource = FindExistingExploredSource(searchInfo, fullPathSourceKey);
                if (existingSource != null)
                {
                    return existingSource;
                }
            }

            lock (_sourceWritingLock)
            {
                // Checked again after acquiring the lock because another thread may have added the
                // exact key since the unlocked lookup. Only the exact key is rechecked here.
                if (searchInfo.ScanInformation.ExploredSources.Contains(fullPathSourceKey))
                {
                    return searchInfo.ScanInformation.ExploredSources.GetSourceByPath(fullPathSourceKey);
                }

                // The parent key is parentPath joined with the directory part of fullPath. It is
                // then adjusted for deleted entries; the cast yields null for entries that are not
                // deleted.
                var directory = PathHelper.GetDirectoryFromPath(fullPath);
                var combinedDirectory = PathHelper.CombinePaths(parentPath, directory);
                combinedDirectory = _sourceKeyGenerator.GetDeletedSourceKeyForParentFolder(combinedDirectory, entry as IDeletedFileSystemEntry);

                // An empty parent key means the entry has no parent to hang from, so this is
                // treated as a missing root source rather than a case for creating one.
                if (string.IsNullOrEmpty(combinedDirectory))
                {
                    throw new InvalidOperationException("Element must have root source already defined.");
                }

                // The parent provider may recursively create missing ancestors through the
                // CreateSourceForEntry callback on this same thread. C# lock is re-entrant, so the
                // nested acquisitions do not deadlock.
                var parentSource = _parentSourceProvider.GetParentSource(searchInfo, entry, combinedDirectory);
                var parentSourceFullPath = _managerProvider.Source.GetFlatSourcePathById(parentSource.SourceId);

                // The creation runs inside an update bracket, and finally guarantees EndUpdate is
                // called even if the source creator throws.
                _caseDataStore.BeginUpdate();
                try
                {
                    return _sourceCreator.CreateSource(searchInfo, entry, sourceType, caseSensitiveName, fullPath, parentPath, fullPathSourceKey, parentSource, parentSourceFullPath);
                }
                finally
                {
                    _caseDataStore.EndUpdate();
                }
            }
        }

        private ISource CreateSourceIfPhysicalOrImage(IExploredSourceCollection<ISource> exploredSources, IRootSourceLocationInfo locationInfo, SourceType sourceType, ISource source)
        {
            // Only Image and Physical sources go through the location converter. Every other type,
            // such as File or Folder, is returned as is.
            return sourceType.Equals(SourceType.Image) || sourceType.Equals(SourceType.Physical)
                            ? _locationToSourceConverter.CreateSourceForLocation(source, exploredSources, locationInfo).Else(source)
                            : source;
        }

        private ISource GetRootSource(ISource source)
        {
            var currentSource = source;
            // Walks up one ParentSourceId at a time, making one manager lookup per level, until it
            // reaches a source whose parent id is empty.
            while (currentSource.ParentSourceId != SourceTypeId.Empty)
            {
                currentSource = _managerProvider.Source.GetBySourceId(currentSource.ParentSourceId);
            }

            return currentSource;
        }
        #endregion Private Helpers
    }
}
