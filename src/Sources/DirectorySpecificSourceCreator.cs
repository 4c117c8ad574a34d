/*
 * Creates the case source for a child folder found during a search. It reduces the cleaned and
 * original paths to their last names and builds the new source's path under the parent, then
 * sanitizes the two display names. It adds the source under the parent as SourceType.ChildFolder
 * and registers it among the explored sources under the caller's key. Last, it writes the folder's
 * attributes and accessibility through the injected IFileInfoWriter, passing no hashes. In
 * SourceCreator this is the creator for ChildFolder.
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
    public sealed class DirectorySpecificSourceCreator : ISpecificSourceCreator
    {
        private readonly IManagerProvider _managerProvider;
        private readonly ISourcePathProvider _sourcePathProvider;
        private readonly ISourceSanitizer _sourceSanitizer;
        private readonly IFileInfoWriter _fileInfoWriter;

        public DirectorySpecificSourceCreator([NotNull] IManagerProvider managerProvider, [NotNull] ISourcePathProvider sourcePathProvider,
            [NotNull] ISourceSanitizer sourceSanitizer, [NotNull] IFileInfoWriter fileInfoWriter)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(sourcePathProvider, nameof(sourcePathProvider));
            Contract.RequireNotNull(sourceSanitizer, nameof(sourceSanitizer));
            Contract.RequireNotNull(fileInfoWriter, nameof(fileInfoWriter));

            _managerProvider = managerProvider;
            _sourcePathProvider = sourcePathProvider;
            _sourceSanitizer = sourceSanitizer;
            _fileInfoWriter = fileInfoWriter;
        }

        public ISource CreateSource(ISearchInformation searchInfo, IFileSystemEntry file, string cleanedPath, string originalPath, string originalSourceFullPath, string fullPathSourceKey, ISource parentSource, string parentSourcePath)
        {
            var cleanedName = PathHelper.GetFileFromPath(cleanedPath);
            var originalName = PathHelper.GetFileFromPath(originalPath);

            // The path is built from the cleaned name before sanitizing, so sanitizing changes
            // only the stored display names, not the source path.
            var newSourcePath = _sourcePathProvider.GetSourcePath(parentSourcePath, cleanedName, cleanedName, originalSourceFullPath, SourceType.ChildFolder, searchInfo);

            var cleanRendered = cleanedName;
            var originalRendered = originalName;

            var (sanitizeRendered, sanitizeOriginalName) = _sourceSanitizer.SanitizeSourceNames(cleanRendered, originalRendered);
            cleanRendered = sanitizeRendered;
            originalRendered = sanitizeOriginalName;

            var source = _managerProvider.Source.AddChildSource(parentSource, SourceType.ChildFolder, cleanRendered, originalRendered, newSourcePath);

            // Registered before WriteFileInfo runs, so the folder is already findable by
            // fullPathSourceKey even if writing its attributes throws.
            searchInfo.ScanInformation.ExploredSources.AddSource(fullPathSourceKey, source);
            _fileInfoWriter.WriteFileInfo(file, searchInfo, parentSource, source, null, null, null);
            
            return source;
        }
    }
}
