/*
 * Creates the case source for a file. It hashes the file content first, then reduces the cleaned
 * and original paths to their last names and sanitizes them, and builds the source path. It adds
 * the source under the parent as SourceType.File with the three hashes. The new source is
 * registered among the explored sources and marked complete in the scan. Finally it is passed to
 * the IFileInfoWriter, which receives the same hashes.
 */
using DiscUtils;
using JetBrains.Annotations;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Manager;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.Sources
{
    public sealed class FileSpecificSourceCreator : ISpecificSourceCreator
    {
        private readonly IManagerProvider _managerProvider;
        private readonly ISourcePathProvider _sourcePathProvider;
        private readonly ISourceHashCreator _sourceHashCreator;
        private readonly ISourceSanitizer _sourceSanitizer;
        private readonly IFileInfoWriter _fileInfoWriter;

        public FileSpecificSourceCreator([NotNull] IManagerProvider managerProvider, [NotNull] ISourcePathProvider sourcePathProvider,
            [NotNull] ISourceHashCreator sourceHashCreator, [NotNull] ISourceSanitizer sourceSanitizer, [NotNull] IFileInfoWriter fileInfoWriter)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(sourcePathProvider, nameof(sourcePathProvider));
            Contract.RequireNotNull(sourceHashCreator, nameof(sourceHashCreator));
            Contract.RequireNotNull(sourceSanitizer, nameof(sourceSanitizer));
            Contract.RequireNotNull(fileInfoWriter, nameof(fileInfoWriter));

            _managerProvider = managerProvider;
            _sourcePathProvider = sourcePathProvider;
            _sourceHashCreator = sourceHashCreator;
            _sourceSanitizer = sourceSanitizer;
            _fileInfoWriter = fileInfoWriter;
        }
        public ISource CreateSource(ISearchInformation searchInfo, IFileSystemEntry file, string cleanedPath, string originalPath, string originalSourceFullPath, string fullPathSourceKey, ISource parentSource, string parentSourcePath)
        {
            // The entry is cast with as; when it is not an IFile the cast gives null,
            // SourceHashCreator catches the resulting failure, and all three hashes come back
            // null.
            var (md5Hash, sha1Hash, sha256Hash) = _sourceHashCreator.CalculateFileHashes(searchInfo, file as IFile);

            var cleanedName = PathHelper.GetFileFromPath(cleanedPath);
            var originalName = PathHelper.GetFileFromPath(originalPath);

            var (sanitizedRenderedPath, sanitizedOriginalName) = _sourceSanitizer.SanitizeSourceNames(cleanedName, originalName);

            // Unlike the folder creator, this passes the full cleaned path, not just the name, as
            // the second argument, and the unsanitized cleaned name as the third.
            var newSourcePath = _sourcePathProvider.GetSourcePath(parentSourcePath, cleanedPath, cleanedName, originalSourceFullPath, SourceType.File, searchInfo);

            var source = _managerProvider.Source.AddChildSource(parentSource, SourceType.File, sanitizedRenderedPath, sanitizedOriginalName, newSourcePath, md5Hash, sha1Hash, sha256Hash);
            searchInfo.ScanInformation.ExploredSources.AddSource(fullPathSourceKey, source);
            // Completion is marked before attributes are written, so a failure in WriteFileInfo
            // leaves the source both registered and complete.
            searchInfo.ScanInformation.CompletedSourceCollection.MarkSourceComplete(source);
            _fileInfoWriter.WriteFileInfo(file, searchInfo, parentSource, source, md5Hash, sha1Hash, sha256Hash);

            return source;
        }
    }
}
