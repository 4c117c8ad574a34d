/*
 * Finds or creates the case source that should hold a given entry as its parent. Deleted entries
 * flagged orphaned or lost, and entries with no parent, go under a single $OrphanedFiles folder
 * beneath the search's original source. A parent that has already been explored is reused, a
 * deleted parent directory is created through the deleted-source provider, and any other parent is
 * created by the injected delegate. The $OrphanedFiles folder is created lazily under a semaphore
 * and stored among the explored sources, so later calls find it.
 */
using System;
using System.Threading;
using DiscUtils;
using JetBrains.Annotations;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.AccessibilityFilters;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Logging;
using Zaldaro.Manager;

namespace Zaldaro.Engine.Common.Sources
{
    public sealed class ParentSourceProvider : IParentSourceProvider
    {
        private const string OrphanedFiles = "$OrphanedFiles";

        private readonly ILogger _logger;
        private readonly IDeletedSourceProvider _deletedSourceProvider;
        private readonly IManagerProvider _managerProvider;
        private readonly IAccessibilityWriter _accessibilityWriter;
        private readonly ISourcePathSanitizer _sourcePathSanitizer;

        private readonly Func<ISearchInformation, IFileSystemEntry, ISource> _createSourceForEntry;
        /// <summary>
        /// A one-slot semaphore, so at most one thread at a time can create the orphan folder
        /// through this instance.
        /// </summary>
        private readonly SemaphoreSlim _sourceLock;

        public ParentSourceProvider([NotNull] ILogger logger, [NotNull] IDeletedSourceProvider deletedSourceProvider, [NotNull] IManagerProvider managerProvider,
            [NotNull] IAccessibilityWriter accessibilityWriter, [NotNull] ISourcePathSanitizer sourcePathSanitizer, [NotNull] Func<ISearchInformation, IFileSystemEntry, ISource> createSourceForEntry)
        {
            Contract.RequireNotNull(logger, nameof(logger));
            Contract.RequireNotNull(deletedSourceProvider, nameof(deletedSourceProvider));
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(accessibilityWriter, nameof(accessibilityWriter));
            Contract.RequireNotNull(sourcePathSanitizer, nameof(sourcePathSanitizer));
            Contract.RequireNotNull(createSourceForEntry, nameof(createSourceForEntry));

            _logger = logger;
            _deletedSourceProvider = deletedSourceProvider;
            _managerProvider = managerProvider;
            _accessibilityWriter = accessibilityWriter;
            _sourcePathSanitizer = sourcePathSanitizer;
            _createSourceForEntry = createSourceForEntry;

            _sourceLock = new SemaphoreSlim(1, 1);
        }

        public ISource GetParentSource(ISearchInformation searchInfo, IFileSystemEntry entry, string parentFullPath)
        {
            Contract.RequireNotNull(entry, nameof(entry));

            var deletedEntry = entry as IDeletedFileSystemEntry;
            if (deletedEntry != null && (deletedEntry.DeletedProperties.IsOrphaned || deletedEntry.DeletedProperties.IsLost))
            {
                _logger.Debug($"Found *designated orphaned* deleted source: {deletedEntry} ({deletedEntry.Id}, {deletedEntry.Path})");
                return LookupOrCreateOrphanedFileSource(searchInfo);
            }

            if (!entry.ParentExists())
            {
                _logger.Debug($"Found orphaned source: {entry} ({entry.Path})");
                return LookupOrCreateOrphanedFileSource(searchInfo);
            }

            if (searchInfo.SourceExists(parentFullPath))
            {
                return searchInfo.ScanInformation.ExploredSources.GetSourceByPath(parentFullPath);
            }

            var parentEntry = entry.GetParent();
            // Only a deleted entry whose parent is also a deleted directory takes this branch; a
            // live entry with a deleted parent, or a deleted entry with a live parent, falls
            // through to the delegate.
            if (deletedEntry != null && parentEntry is IDeletedDirectory deletedParent)
            {
                // A deleted parent carrying the same Id as the entry is not used as its parent;
                // the entry is placed under $OrphanedFiles instead.
                if (deletedParent.Id != deletedEntry.Id)
                {
                    return _deletedSourceProvider.CreateSourceForDeleted(searchInfo, deletedParent, SourceType.ChildFolder);
                }

                _logger.Debug($"Found orphaned deleted source (deleted IDs matched): {deletedEntry} ({deletedEntry.Id}, {deletedEntry.Path})");
                return LookupOrCreateOrphanedFileSource(searchInfo);
            }

            // The delegate receives the parent entry itself, not the child, and no source type;
            // creating that parent's source is left to it.
            return _createSourceForEntry(searchInfo, parentEntry);

        }

        private ISource LookupOrCreateOrphanedFileSource(ISearchInformation searchInfo)
        {
            var exploredSources = searchInfo.ScanInformation.ExploredSources;
            
            var sourcePath = _sourcePathSanitizer.CalculateSourcePath(searchInfo, OrphanedFiles);
            var fullPathSourceKey = sourcePath.FullPathSourceKey;

            if (exploredSources.Contains(fullPathSourceKey))
            {
                return exploredSources.GetSourceByPath(fullPathSourceKey);
            }

            _sourceLock.Wait();
            try
            {
                // Checked again inside the lock, because another thread may have created and
                // registered the folder between the first check and Wait.
                if (exploredSources.Contains(fullPathSourceKey))
                {
                    return exploredSources.GetSourceByPath(fullPathSourceKey);
                }

                var orphanedFilesSource = _managerProvider.Source.AddChildSource(searchInfo.OriginalSource, SourceType.Folder, OrphanedFiles, OrphanedFiles, OrphanedFiles);
                _accessibilityWriter.WriteSourceAccessibility(searchInfo.OriginalSource, orphanedFilesSource, searchInfo.FileSystem);

                // Added before the lock is released, so the next thread to acquire it sees the key
                // and returns this same source instead of adding a second folder.
                exploredSources.AddSource(fullPathSourceKey, orphanedFilesSource);
                return orphanedFilesSource;
            }
            finally
            {
                _sourceLock.Release();
            }

        }
    }
}
