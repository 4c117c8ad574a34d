/*
 * Chooses the parent source for an entry found while scanning, with special handling for deleted
 * entries. Orphaned or lost deleted entries, and deleted entries whose parent is themselves, share
 * one $OrphanedFiles child source, created on first need under a semaphore and registered in
 * ExploredSources. Otherwise an already explored source at the parent's full path is reused, a
 * distinct deleted parent directory gets a source from the deleted-source provider, and every
 * other case falls back to the injected factory for a directory source at the parent path.
 * ExploredSources serves both as the lookup cache and as the record of created orphan sources.
 */
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Engine.Common.AccessibilityFilters;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Manager;
using System;
using System.Threading;
using DiscUtils;

namespace Zaldaro.Engine.Common.Search.Sources.Legacy
{
    public sealed class LegacyParentSourceProvider : ILegacyParentSourceProvider
    {
        /// <summary>
        /// Passed for all three string arguments of AddChildSource and used as the input for
        /// computing the orphan source's key.
        /// </summary>
        private const string OrphanedFiles = "$OrphanedFiles";
        private readonly IDeletedSourceProvider _deletedSourceProvider;
        private readonly IManagerProvider _managerProvider;
        private readonly IAccessibilityWriter _accessibilityWriter;
        private readonly ISourcePathSanitizer _sourcePathSanitizer;
        private readonly Func<ISearchInformation, string, SourceType, IDeletedFileSystemEntry, ISource> _createSourceForSanitizedPath;
        /// <summary>
        /// A SemaphoreSlim with a count of one acts as a mutex around orphan-source creation; it is
        /// shared by every call on this instance.
        /// </summary>
        private readonly SemaphoreSlim _sourceLock;

        public LegacyParentSourceProvider(
            IDeletedSourceProvider deletedSourceProvider,
            IManagerProvider managerProvider,
            IAccessibilityWriter accessibilityWriter,
            ISourcePathSanitizer sourcePathSanitizer,
            Func<ISearchInformation, string, SourceType, IDeletedFileSystemEntry, ISource> createSourceForSanitizedPath)
        {
            Contract.RequireNotNull(deletedSourceProvider, nameof(deletedSourceProvider));
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(accessibilityWriter, nameof(accessibilityWriter));
            Contract.RequireNotNull(createSourceForSanitizedPath, nameof(createSourceForSanitizedPath));
            Contract.RequireNotNull(sourcePathSanitizer, nameof(sourcePathSanitizer));

            _deletedSourceProvider = deletedSourceProvider;
            _managerProvider = managerProvider;
            _accessibilityWriter = accessibilityWriter;
            _sourcePathSanitizer = sourcePathSanitizer;
            _createSourceForSanitizedPath = createSourceForSanitizedPath;
            _sourceLock = new SemaphoreSlim(1,1);
        }

        public ISource GetParentSource(ISearchInformation searchInfo, IDeletedFileSystemEntry deletedEntry,
            string parentPath, string parentFullPath)
        {
            if (deletedEntry != null)
            {
                // Orphan status is checked before the path lookup, so an orphaned or lost entry
                // never gets the source at parentFullPath, even when one exists.
                if (deletedEntry.DeletedProperties.IsOrphaned || deletedEntry.DeletedProperties.IsLost)
                {
                    return LookupOrCreateOrphanedFileSource(searchInfo);
                }
            }

            // Some partitions can result in the same parent paths, such as the MBR and GPT
            // partitions. If we've already encountered a source with the same path, 
            // return that instead of adding a new one.
            if (searchInfo.SourceExists(parentFullPath))
            {
                return searchInfo.ScanInformation.ExploredSources.GetSourceByPath(parentFullPath);
            }

            // If we need to get the parent, make sure that it exists.
            if (deletedEntry != null && deletedEntry.ParentExists())
            {
                var parent = deletedEntry.GetParent();

                if (parent is IDeletedDirectory parentDeleted)
                {
                    // A parent that is not an IDeletedFileSystemEntry gives null here and so takes
                    // the create branch, unless deletedEntry.Id is itself null.
                    if ((parentDeleted as IDeletedFileSystemEntry)?.Id != deletedEntry.Id)
                    {
                        return _deletedSourceProvider.CreateSourceForDeleted(
                            searchInfo, parentDeleted, SourceType.Directory);
                    }
                    
                    // since this is a deleted file that has a parent that was deleted
                    // and the parent is the same as the deleted file, this is a
                    // garbage entry in deleted metadata parlance.
                    // It is "ORPHANED" and should be handled as such.
                    return LookupOrCreateOrphanedFileSource(searchInfo);
                }

                // The parent exists but is not a deleted directory: this is the same factory call
                // as the virtual case, with no deleted entry attached.
                return _createSourceForSanitizedPath(searchInfo, parentPath, SourceType.Directory, null);
            }

            // Create a virtual source.
            return _createSourceForSanitizedPath(searchInfo, parentPath, SourceType.Directory, null);
        }

        private ISource LookupOrCreateOrphanedFileSource(ISearchInformation searchInfo)
        {
            var exploredSources = searchInfo.ScanInformation.ExploredSources;
            // The lookup key is the full path key the sanitizer computes for $OrphanedFiles in
            // this search.
            var sourcePath = _sourcePathSanitizer.CalculateSourcePath(searchInfo, OrphanedFiles).FullPathSourceKey;

            // This first check runs without the lock, so the common case, where the orphan source
            // already exists, returns without waiting on the semaphore.
            if (exploredSources.Contains(sourcePath))
            {
                return exploredSources.GetSourceByPath(sourcePath);
            }

            _sourceLock.Wait();
            try
            {
                // Checked again under the lock because another caller on this instance may have
                // created and registered the source between the first check and Wait; without
                // this, two orphan sources could be added.
                if (exploredSources.Contains(sourcePath))
                {
                    return exploredSources.GetSourceByPath(sourcePath);
                }

                // Created as a child of the search's original source, with the OrphanedFiles
                // source type.
                var newOrphanedSource =
                    _managerProvider.Source.AddChildSource(searchInfo.OriginalSource, SourceType.OrphanedFiles, OrphanedFiles, OrphanedFiles, OrphanedFiles);

                _accessibilityWriter.WriteSourceAccessibility(searchInfo.OriginalSource, newOrphanedSource, searchInfo.FileSystem);

                // Registration is the last step, after accessibility has been written, so later
                // lookups by key find only a source that has been fully set up.
                exploredSources.AddSource(sourcePath, newOrphanedSource);

                return newOrphanedSource;
            }
            finally
            {
                // Released in finally, so an exception from AddChildSource or the accessibility
                // writer does not leave the semaphore held and block later callers.
                _sourceLock.Release();
            }
        }
    }
}
