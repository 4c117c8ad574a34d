/*
 * Creates case source records for files, directories, images, memory and hibernation files found
 * during a search, along with their attributes, accessibility data and hashes. Each path is
 * trimmed of separators and turned into a source key that carries the search's file/folder prefix.
 * The key is looked up among the explored sources, and a new child source is added only on a miss.
 * That creation runs under a shared lock and inside a data store update, with the parent found
 * either by the alternate data stream rule or by the containing directory. Metadata is written at
 * creation, or deferred and written later by CompleteSourceMetadata, which writes only for the
 * caller whose completion mark succeeds. Deleted entries go through LegacyDeletedSourceProvider,
 * which calls back into this writer's creation path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DiscUtils;
using DiscUtils.FileSystems.Ntfs;
using DiscUtils.Ntfs.Entries;
using DiscUtils.Sources;
using DiscUtils.Utilities;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Axiom.Model.Case.Api;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Data;
using Zaldaro.Data.Hashing;
using Zaldaro.Engine.Common.AccessibilityFilters;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Engine.Features.Hasher;
using Zaldaro.Features;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Model.Case;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.Search.Sources.Legacy
{
    /// <summary>
    /// Path lookups first check the shared explored-source collection in the search information, so
    /// repeated requests for one path return the same source.
    /// </summary>
    internal sealed class LegacyCaseSourceWriter : ILegacyCaseSourceWriter
    {
        /// <summary>
        /// The lock is supplied by the caller, so every writer given the same object serialises its
        /// source creation against the others.
        /// </summary>
        private readonly object _sourceWritingLock;
        private readonly IManagerProvider _managerProvider;
        private readonly IDataStore _caseDataStore;
        private readonly ISourceKeyGenerator _sourceKeyGenerator;
        private readonly ISourcePathProvider _sourcePathProvider;
        private readonly IContentHasher _contentHasher;
        private readonly IDiscUtilsSourceAttributeConverter _attributeConverter;
        private readonly IAccessibilityWriter _accessibilityWriter;
        private readonly IReadOnlyCollection<ISourceNameSanitizer> _sourceNameSanitizers;
        private readonly ILegacyParentSourceProvider _parentSourceProvider;
        private readonly IDeletedSourceProvider _deletedSourceProvider;

        /// <summary>
        /// featureManager is opened here but not kept, and sourcePathSanitizer is passed straight
        /// on to the parent provider.
        /// </summary>
        public LegacyCaseSourceWriter(
            object sourceWritingLock,
            IManagerProvider managerProvider,
            IDataStore caseDataStore,
            ISourceKeyGenerator sourceKeyGenerator,
            ISourcePathProvider sourcePathProvider,
            IFeatureManager featureManager,
            IAccessibilityWriter accessibilityWriter,
            IReadOnlyCollection<ISourceNameSanitizer> sourceNameSanitizers,
            IContentHasher contentHasher,
            ISourcePathSanitizer sourcePathSanitizer,
            IDiscUtilsSourceAttributeConverter attributeConverter)
        {
            Contract.RequireNotNull(sourceWritingLock, "sourceWritingLock");
            Contract.RequireNotNull(managerProvider, "managerProvider");
            Contract.RequireNotNull(caseDataStore, "caseDataStore");
            Contract.RequireNotNull(sourceKeyGenerator, "sourceKeyGenerator");
            Contract.RequireNotNull(sourcePathProvider, "sourcePathProvider");
            Contract.RequireNotNull(featureManager, "featureManager");
            Contract.RequireNotNull(accessibilityWriter, "accessibilityWriter");
            Contract.RequireNotNull(sourceNameSanitizers, "sourceNameSanitizers");
            Contract.RequireNotNull(contentHasher, "contentHasher");
            Contract.RequireNotNull(attributeConverter, "attributeConverter");

            featureManager.Open();

            _sourceWritingLock = sourceWritingLock;
            _managerProvider = managerProvider;
            _caseDataStore = caseDataStore;
            _sourceKeyGenerator = sourceKeyGenerator;
            _sourcePathProvider = sourcePathProvider;
            _accessibilityWriter = accessibilityWriter;
            _sourceNameSanitizers = sourceNameSanitizers;
            _contentHasher = contentHasher;
            _attributeConverter = attributeConverter;

            // The deleted-source provider gets this writer's creation method, so deleted entries
            // share the key, parent and metadata steps used for live ones.
            _deletedSourceProvider = new LegacyDeletedSourceProvider(CreateSourceForSanitizedPath);

            // The parent provider gets the same creation callback, so it can hand work for a
            // parent back into this writer.
            _parentSourceProvider = new LegacyParentSourceProvider(_deletedSourceProvider,
                                                                   managerProvider,
                                                                   accessibilityWriter,
                                                                   sourcePathSanitizer,
                                                                   CreateSourceForSanitizedPath);
        }
        
        /// <summary>
        /// Nothing is released here; the lock, data store and managers all come from outside.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The four path-based creators differ only in the SourceType they pass, and each writes
        /// metadata at once.
        /// </summary>
        public ISource CreateSourceForFile(ISearchInformation searchInfo, string path)
        {
            return CreateSourceForPath(searchInfo, path, SourceType.File);
        }

        public ISource CreateSourceForHiberfil(ISearchInformation searchInfo, string path)
        {
            return CreateSourceForPath(searchInfo, path, SourceType.Hiberfil);
        }

        public ISource CreateSourceForDirectory(ISearchInformation searchInfo, string path)
        {
            return CreateSourceForPath(searchInfo, path, SourceType.Directory);
        }

        public ISource CreateSourceForImage(ISearchInformation searchInfo, string path)
        {
            return CreateSourceForPath(searchInfo, path, SourceType.Image);
        }

        public ISource CreateSourceForDeleted(ISearchInformation searchInfo, IDeletedFileSystemEntry deletedFile, SourceType sourceType)
        {
            return _deletedSourceProvider.CreateSourceForDeleted(searchInfo, deletedFile, sourceType);
        }

        /// <summary>
        /// Deferred creation adds the source and registers it without writing attributes or marking
        /// it complete. For files, hashing is left to a callback. CompleteSourceMetadata must later
        /// be called with the same path and deleted entry, so that it rebuilds the same key.
        /// </summary>
        public ISource CreateSourceWithoutMetadata(ISearchInformation searchInfo, string path, SourceType sourceType)
        {
            return CreateSource(searchInfo, path, sourceType, null, true);
        }

        public ISource CreateSourceWithoutMetadata(ISearchInformation searchInfo,
                                                   string path,
                                                   SourceType sourceType,
                                                   IDeletedFileSystemEntry deletedEntry)
        {
            return CreateSource(searchInfo, path, sourceType, deletedEntry, true);
        }

        public void CompleteSourceMetadata(ISearchInformation searchInfo, string path, SourceType sourceType)
        {
            CompleteSourceMetadata(searchInfo, path, sourceType, null);
        }

        /// <summary>
        /// The key is rebuilt exactly as CreateSource builds it, and the path must already have a
        /// registered source.
        /// </summary>
        public void CompleteSourceMetadata(ISearchInformation searchInfo,
                                           string path,
                                           SourceType sourceType,
                                           IDeletedFileSystemEntry deletedEntry)
        {
            // With no path there is no key to look up, so nothing is written.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            var (trimmedPath, trimmedPrefix) = GetTrimmedPathParts(searchInfo, path);
            var fullPathSourceKey = CreateFullSourceKey(searchInfo, trimmedPath, trimmedPrefix, deletedEntry);
            var source = searchInfo.ScanInformation.ExploredSources.GetSourceByPath(fullPathSourceKey);

            // Only the caller whose mark succeeds writes metadata. Sources created without
            // deferral are marked complete when they are made, so they are skipped here.
            if (!searchInfo.ScanInformation.CompletedSourceCollection.TryMarkSourceComplete(source))
            {
                return;
            }

            // A Null or Empty parent id means there is no parent. Otherwise the parent is looked
            // up by id among explored sources, and if that fails it is resolved again from the
            // path.
            ISource parentSource = source.ParentSourceId == Zaldaro.Axiom.Model.Case.Api.TypeId.Types.SourceTypeId.Null || source.ParentSourceId == Zaldaro.Axiom.Model.Case.Api.TypeId.Types.SourceTypeId.Empty
                ? null
                : searchInfo.ScanInformation.ExploredSources.GetBySourceId(source.ParentSourceId)
                ?? GetParentSource(searchInfo, deletedEntry, trimmedPath, trimmedPrefix, searchInfo.FileSystem);

            // Directories get folder attributes and accessibility only, never hashes.
            if (sourceType == SourceType.Directory)
            {
                WriteFolderInfo(path, searchInfo, parentSource, source, deletedEntry);
                return;
            }

            // The hashes come from the source's own properties. For deferred files these were
            // handed to AddChildSource as a SourceHashes built on the CalculateHashes callback.
            WriteFileInfo(path, searchInfo, parentSource, source, deletedEntry, source.MD5Hash, source.SHA1Hash, source.SHA256Hash);
        }

        /// <summary>
        /// For MFT-only entries, only the converted attributes are added. Accessibility, hashes and
        /// completion marking are not touched, and a null entry writes nothing.
        /// </summary>
        public void CompleteSourceMetadata(ISource source, IMftOnlyFileSystemEntry entry)
        {
            if (entry == null)
            {
                return;
            }

            // Attributes the converter maps to null are dropped.
            foreach (var attribute in entry.GetSourceAttributes()
                                           .Select(_attributeConverter.Convert)
                                           .Where(a => a != null))
            {
                _managerProvider.Source.AddSourceAttribute(source, attribute.Type, attribute.Value);
            }
        }

        /// <summary>
        /// Three spellings of the key are tried, and the first one found is returned. With
        /// separator '\' and key "Vol\Users", these are "Vol\Users", "\Vol\Users" and "Vol\Users\".
        /// </summary>
        private static ISource FindExistingExploredSource(ISearchInformation searchInfo, string fullPathSourceKey)
        {
            var separatorChar = searchInfo.FileSystem.FilePathSeparator;
            var withSeparatorPrefix = $@"{separatorChar}{fullPathSourceKey}";
            var withSeparatorSuffix = $@"{fullPathSourceKey}{separatorChar}";

            foreach (var keyToTest in new List<string> { fullPathSourceKey, withSeparatorPrefix, withSeparatorSuffix })
            {
                if (searchInfo.ScanInformation.ExploredSources.Contains(keyToTest))
                {
                    return searchInfo.ScanInformation.ExploredSources.GetSourceByPath(keyToTest);
                }
            }

            return null;
        }

        /// <summary>
        /// A null or empty key means the trimmed path was empty, and that stands for the search's
        /// original source.
        /// </summary>
        private static bool TryGetExistingSource(ISearchInformation searchInfo, string sourceKey, out ISource source)
        {
            source = null;

            if (string.IsNullOrEmpty(sourceKey))
            {
                source = searchInfo.OriginalSource;
                return true;
            }

            var existingSource = FindExistingExploredSource(searchInfo, sourceKey);

            if (existingSource != null)
            {
                source = existingSource;
                return true;
            }

            if (searchInfo.ScanInformation.ExploredSources.Contains(sourceKey))
            {
                source = searchInfo.ScanInformation.ExploredSources.GetSourceByPath(sourceKey);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The key generator may alter the key for a deleted entry. The prefix is left off when the
        /// trimmed path already starts with it, compared ordinally, and otherwise it is joined on
        /// with the file system's separator. For example, prefix "P1" and path "Users\a.txt" give
        /// "P1", the separator, and then the generated key.
        /// </summary>
        private string CreateFullSourceKey(
            ISearchInformation searchInfo,
            string path,
            string sourcePrefix,
            IDeletedFileSystemEntry deletedEntry)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            var pathKey = _sourceKeyGenerator.GetDeletedSourceKey(path, deletedEntry);

            return path.StartsWith(sourcePrefix, StringComparison.Ordinal)
                ? pathKey
                : PathHelper.CombinePaths(sourcePrefix, searchInfo.FileSystem.FilePathSeparator, pathKey);
        }

        /// <summary>
        /// The path and the prefix are trimmed the same way, so that prefix checks and key joins
        /// line up.
        /// </summary>
        private (string, string) GetTrimmedPathParts(ISearchInformation searchInfo, string path)
        {
            var separatorChar = searchInfo.FileSystem.FilePathSeparator;
            var trimmedPath = TrimPath(path, separatorChar);
            var trimmedSourcePrefix = TrimPath(searchInfo.FileFolderSourcePrefix, separatorChar);
            return (trimmedPath, trimmedSourcePrefix);
        }

        /// <summary>
        /// On NTFS, any colon in the trimmed path sends the lookup down the alternate data stream
        /// route. Everything else is resolved through its containing directory.
        /// </summary>
        private ISource GetParentSource(
            ISearchInformation searchInfo,
            IDeletedFileSystemEntry deletedEntry,
            string trimmedPath,
            string trimmedPrefix,
            IFileSystem fileSystem)
        {
            return fileSystem is INtfsFileSystem
                   && trimmedPath.Contains(":")
                ? GetParentSourceForAds(searchInfo.ScanInformation.ExploredSources, trimmedPath, trimmedPrefix)
                : GetParentSourceForStandardFile(searchInfo, deletedEntry, trimmedPath, trimmedPrefix);
        }

        /// <summary>
        /// This overload and the next both end in CreateSource with deferral off.
        /// </summary>
        private ISource CreateSourceForPath(ISearchInformation searchInfo, string path, SourceType sourceType)
        {
            return CreateSourceForPath(searchInfo, path, sourceType, null);
        }

        private ISource CreateSourceForPath(
            ISearchInformation searchInfo,
            string path,
            SourceType sourceType,
            IDeletedFileSystemEntry deletedFile)
        {
            return CreateSourceForSanitizedPath(searchInfo, path, sourceType, deletedFile);
        }

        private ISource CreateSourceForSanitizedPath(ISearchInformation searchInfo,
                                                     string path,
                                                     SourceType sourceType,
                                                     IDeletedFileSystemEntry deletedEntry)
        {
            return CreateSource(searchInfo, path, sourceType, deletedEntry, false);
        }

        /// <summary>
        /// The first lookup runs without the lock. The second runs under it, because another thread
        /// may have added the same key in between, and then only one source is created for that
        /// key. The parent is resolved before the data store update begins, and its flat source
        /// path feeds the case path. EndUpdate in the finally block closes the update even when
        /// creation throws.
        /// </summary>
        private ISource CreateSource(ISearchInformation searchInfo,
                                     string path,
                                     SourceType sourceType,
                                     IDeletedFileSystemEntry deletedEntry,
                                     bool deferMetadataCalculation)
        {
            (string trimmedPath, string trimmedPrefix) = GetTrimmedPathParts(searchInfo, path);
            var fullPathSourceKey = CreateFullSourceKey(searchInfo, trimmedPath, trimmedPrefix, deletedEntry);

            if (TryGetExistingSource(searchInfo, fullPathSourceKey, out var source))
            {
                return source;
            }

            lock (_sourceWritingLock)
            {
                if (TryGetExistingSource(searchInfo, fullPathSourceKey, out source))
                {
                    return source;
                }

                // The path provider gets the untrimmed path, while the parent lookup and key use
                // the trimmed one.
                var sanitizedPath = _sourcePathProvider.GetSourcePathForPath(searchInfo.FileSystem, path);
                var parent = GetParentSource(searchInfo, deletedEntry, trimmedPath, trimmedPrefix, searchInfo.FileSystem);
                var flatSourcePath = _managerProvider.Source.GetFlatSourcePathById(parent.SourceId);

                _caseDataStore.BeginUpdate();

                try
                {
                    ISource newSource;
                    var separatorChar = searchInfo.FileSystem.FilePathSeparator;
                    // There are two names: the last part of the provider's path, and the last part
                    // of the trimmed original path. The sanitizers then clean each of them.
                    var sanitizedFilename = PathHelper.GetFileFromPath(sanitizedPath, separatorChar);
                    var sanitizedFilenameInPath = PathHelper.GetFileFromPath(trimmedPath, separatorChar);

                    switch (sourceType)
                    {
                        case SourceType.Directory:
                            // For a directory, the folder name fills both the path and name
                            // arguments, whereas files pass the full provider path.
                            var directoryCasePath = _sourcePathProvider.GetSourcePath(flatSourcePath,
                                                                                      sanitizedFilename,
                                                                                      sanitizedFilename,
                                                                                      trimmedPrefix,
                                                                                      sourceType,
                                                                                      searchInfo);

                            SanitizeSourceNames(sanitizedFilename,
                                                sanitizedFilenameInPath,
                                                out var directorySanitizedFilename,
                                                out var directorySanitizedFilenameInPath);

                            newSource = _managerProvider.Source.AddChildSource(parent,
                                                                               sourceType,
                                                                               directorySanitizedFilename,
                                                                               directorySanitizedFilenameInPath,
                                                                               directoryCasePath);

                            // A directory is registered before its metadata is written, and it is
                            // registered even when deferring.
                            searchInfo.ScanInformation.ExploredSources.AddSource(fullPathSourceKey, newSource);

                            // A deferred directory is left unmarked, so a later
                            // CompleteSourceMetadata writes its attributes.
                            if (deferMetadataCalculation)
                            {
                                break;
                            }

                            // The source is marked complete before writing, so a later
                            // CompleteSourceMetadata call for this path returns early.
                            searchInfo.ScanInformation.CompletedSourceCollection.MarkSourceComplete(newSource);
                            WriteFolderInfo(trimmedPath, searchInfo, parent, newSource, deletedEntry);
                            break;

                        case SourceType.Image:
                        case SourceType.Memory:
                        case SourceType.File:
                        case SourceType.Hiberfil:
                            SanitizeSourceNames(sanitizedFilename,
                                                sanitizedFilenameInPath,
                                                out var filenameSourceFilename,
                                                out var filenameSourcePathInFilename);

                            var filenameSourceCasePath = _sourcePathProvider.GetSourcePath(flatSourcePath,
                                                                                           sanitizedPath,
                                                                                           sanitizedFilename,
                                                                                           trimmedPrefix,
                                                                                           sourceType,
                                                                                           searchInfo);

                            // When deferring, no hashing happens now. The source gets the local
                            // CalculateHashes callback instead.
                            if (deferMetadataCalculation)
                            {
                                newSource = _managerProvider.Source.AddChildSource(parent,
                                                                                   sourceType,
                                                                                   filenameSourceFilename,
                                                                                   filenameSourcePathInFilename,
                                                                                   filenameSourceCasePath,
                                                                                   new SourceHashes(CalculateHashes));
                            }
                            else
                            {
                                // A deleted entry passed here has to be an IDeletedFile, or the
                                // cast throws.
                                CalculateHashesForPathIfNeeded(searchInfo,
                                                               trimmedPath,
                                                               (IDeletedFile)deletedEntry,
                                                               out var md5Hash,
                                                               out var sha1Hash,
                                                               out var sha256hash);

                                newSource = _managerProvider.Source.AddChildSource(parent,
                                                                                   sourceType,
                                                                                   filenameSourceFilename,
                                                                                   filenameSourcePathInFilename,
                                                                                   filenameSourceCasePath,
                                                                                   md5Hash,
                                                                                   sha1Hash,
                                                                                   sha256hash);

                                searchInfo.ScanInformation.CompletedSourceCollection.MarkSourceComplete(newSource);

                                WriteFileInfo(trimmedPath,
                                              searchInfo,
                                              parent,
                                              newSource,
                                              deletedEntry,
                                              md5Hash,
                                              sha1Hash,
                                              sha256hash);
                            }

                            // A file is registered only after its metadata is written, and both
                            // branches register it.
                            searchInfo.ScanInformation.ExploredSources.AddSource(fullPathSourceKey, newSource);
                            break;

                        default:
                            // Any other SourceType throws, and the data store update is still
                            // ended by the finally block.
                            throw new InvalidOperationException();
                    }

                    return newSource;
                }
                finally
                {
                    _caseDataStore.EndUpdate();
                }
            }

            // The callback captures the search information, the trimmed path and the deleted
            // entry, so hashes can be computed after CreateSource has returned.
            void CalculateHashes(out string md5, out string sha1, out string sha256)
            {
                CalculateHashesForPathIfNeeded(searchInfo,
                                               trimmedPath,
                                               (IDeletedFile)deletedEntry,
                                               out md5,
                                               out sha1,
                                               out sha256);
            }
        }

        /// <summary>
        /// A deleted file is hashed directly; otherwise the file is fetched from the search's file
        /// system by path. A missing file, or any exception, gives three null hashes, and
        /// exceptions are logged as warnings instead of rethrown. The hashing task is waited on
        /// synchronously, and an unknown size is passed as 0.
        /// </summary>
        private void CalculateHashesForPathIfNeeded(ISearchInformation searchInfo,
                                                    string path,
                                                    IDeletedFile deletedFile,
                                                    out string md5Hash,
                                                    out string sha1Hash,
                                                    out string sha256hash)
        {
            try
            {
                var file = deletedFile ?? (IFile)searchInfo.FileSystem.GetFile(path);

                if (!file.Exists())
                {
                    md5Hash = null;
                    sha1Hash = null;
                    sha256hash = null;
                    return;
                }

                var hashList = _contentHasher.HashContent(searchInfo.FileHashListOptions,
                                                          file.Content,
                                                          file.Size ?? 0,
                                                          CancellationToken.None).Result;
                // Each hash is looked up by type. WriteHashInfo later skips any that are null or
                // empty.
                hashList.TryGetValue(HashType.MD5, out md5Hash);
                hashList.TryGetValue(HashType.SHA1, out sha1Hash);
                hashList.TryGetValue(HashType.SHA256, out sha256hash);
            }
            catch (Exception e)
            {
                Logger.Warn($"Could not create hash for file {path}", e);
                md5Hash = null;
                sha1Hash = null;
                sha256hash = null;
            }
        }

        /// <summary>
        /// The sanitizers run in collection order, each one on the output of the one before. With
        /// an empty collection both values come back unchanged.
        /// </summary>
        private void SanitizeSourceNames(string value,
                                         string friendlyValue,
                                         out string sanitizedValue,
                                         out string sanitizedFriendlyValue)
        {
            sanitizedValue = value;
            sanitizedFriendlyValue = friendlyValue;

            foreach (var sanitizer in _sourceNameSanitizers)
            {
                sanitizedValue = sanitizer.Sanitize(sanitizedValue);
                sanitizedFriendlyValue = sanitizer.Sanitize(sanitizedFriendlyValue);
            }
        }

        /// <summary>
        /// A deleted entry that is not an IDirectory, or a path the file system can't resolve,
        /// leaves the directory null and throws ArgumentException. Attributes are written without a
        /// category, and accessibility is written after them.
        /// </summary>
        private void WriteFolderInfo(string path,
                                     ISearchInformation searchInfo,
                                     ISource parent,
                                     ISource source,
                                     IDeletedFileSystemEntry deletedDirectory)
        {
            IDirectory directory;

            if (deletedDirectory != null)
            {
                directory = deletedDirectory as IDirectory;
            }
            else
            {
                directory = searchInfo.FileSystem.GetDirectory(path);
            }

            if (directory == null)
            {
                throw new ArgumentException($"Could not load {nameof(directory)} for {nameof(SourceAttributeType)} writing: {nameof(path)}={path}, {nameof(deletedDirectory)}={deletedDirectory}");
            }

            foreach (var attribute in directory.GetSourceAttributes()
                                               .Select(_attributeConverter.Convert)
                                               .Where(a => a != null))
            {
                _managerProvider.Source.AddSourceAttribute(source, attribute.Type, attribute.Value);
            }

            _accessibilityWriter.WriteSourceAccessibility(parent, source, searchInfo.FileSystem);
        }

        /// <summary>
        /// Loads the file the same way as WriteFolderInfo does, but writes attributes with their
        /// category. It then writes accessibility, and finally the hashes.
        /// </summary>
        private void WriteFileInfo(string path,
                                   ISearchInformation searchInfo,
                                   ISource parent,
                                   ISource source,
                                   IDeletedFileSystemEntry deletedFile,
                                   string md5Hash,
                                   string sha1Hash,
                                   string sha256Hash)
        {
            IFile file;

            if (deletedFile != null)
            {
                file = deletedFile as IFile;
            }
            else
            {
                file = searchInfo.FileSystem.GetFile(path);
            }

            if (file == null)
            {
                throw new ArgumentException($"Could not load {nameof(file)} for {nameof(SourceAttributeType)} writing: {nameof(path)}={path}, {nameof(deletedFile)}={deletedFile}");
            }

            foreach (var attribute in file.GetSourceAttributes()
                                          .Select(_attributeConverter.Convert)
                                          .Where(a => a != null))
            {
                _managerProvider.Source.AddSourceAttribute(source,
                                                           attribute.Type,
                                                           attribute.Value,
                                                           attribute.Category);
            }

            _accessibilityWriter.WriteSourceAccessibility(parent, source, searchInfo.FileSystem);
            WriteHashInfo(source, md5Hash, sha1Hash, sha256Hash);
        }

        /// <summary>
        /// Each hash is stored as its own attribute, and only when it has a value.
        /// </summary>
        private void WriteHashInfo(ISource source, string md5Hash, string sha1Hash, string sha256Hash)
        {
            if (!string.IsNullOrEmpty(md5Hash))
            {
                _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.MD5Hash, md5Hash);
            }

            if (!string.IsNullOrEmpty(sha1Hash))
            {
                _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.SHA1Hash, sha1Hash);
            }

            if (!string.IsNullOrEmpty(sha256Hash))
            {
                _managerProvider.Source.AddSourceAttribute(source, SourceAttributeType.SHA256Hash, sha256Hash);
            }
        }

        /// <summary>
        /// The text before the first colon is the host file's path. For example, "Users\a.txt:s1"
        /// gives "Users\a.txt". The stream's parent is the host file's own parent, not the host
        /// file itself. The host is looked up first as it stands, then with the prefix. If neither
        /// is explored yet, this throws, so a host file has to be created before its streams.
        /// </summary>
        private ISource GetParentSourceForAds(IExploredSourceCollection<ISource> exploredSourceCollection,
                                              string originalFilePath,
                                              string trimmedPrefix)
        {
            var streamNameIndex = originalFilePath.IndexOf(":", StringComparison.Ordinal);
            var streamlessPath = originalFilePath.Substring(0, streamNameIndex);

            ISource parentSource;

            if (exploredSourceCollection.Contains(streamlessPath))
            {
                parentSource = exploredSourceCollection.GetSourceByPath(streamlessPath);
                return exploredSourceCollection.GetBySourceId(parentSource.ParentSourceId);
            }

            var filePathWithPrefix = PathHelper.CombinePaths(trimmedPrefix, streamlessPath);

            if (!exploredSourceCollection.Contains(filePathWithPrefix))
            {
                throw new ArgumentException($"Unable to get the parent file source of the ADS {originalFilePath}");
            }

            parentSource = exploredSourceCollection.GetSourceByPath(filePathWithPrefix);
            return exploredSourceCollection.GetBySourceId(parentSource.ParentSourceId);
        }

        /// <summary>
        /// The containing directory is joined with the prefix, and then the key generator adjusts
        /// it for a deleted entry. An empty result throws. The parent provider receives both the
        /// plain directory and the prefixed key.
        /// </summary>
        private ISource GetParentSourceForStandardFile(ISearchInformation searchInfo,
                                                       IDeletedFileSystemEntry deletedEntry,
                                                       string trimmedPath,
                                                       string trimmedPrefix)
        {
            var separatorChar = searchInfo.FileSystem.FilePathSeparator;
            var directoryOfFile = PathHelper.GetDirectoryFromPath(trimmedPath, separatorChar);
            var directoryOfFileWithPrefix = PathHelper.CombinePaths(trimmedPrefix, separatorChar, directoryOfFile);

            directoryOfFileWithPrefix = _sourceKeyGenerator.GetDeletedSourceKeyForParentFolder(directoryOfFileWithPrefix, deletedEntry);

            if (string.IsNullOrEmpty(directoryOfFileWithPrefix))
            {
                throw new InvalidOperationException("Element must have root source already defined.");
            }

            return _parentSourceProvider.GetParentSource(searchInfo, deletedEntry, directoryOfFile, directoryOfFileWithPrefix);
        }

        /// <summary>
        /// When the separator is not the Unix one, a path beginning with the UNC prefix is trimmed
        /// only at its end, so its leading characters survive. Any other path is trimmed at both
        /// ends. For example, with '\', "\Users\a\" becomes "Users\a".
        /// </summary>
        private string TrimPath(string path, char separator)
        {
            return separator != UnixHelper.UnixPathSeparator && path.StartsWith(DiscUtilsPathHelper.UncPrefix)
                ? path.TrimEnd(separator)
                : path.Trim(separator);
        }
    }
}
