/*
 * Dispatches source creation by source type. The constructor builds one file creator and one
 * folder creator, each with its own info writer over the same managers. It maps the file, image
 * and deleted-file types to the file creator and child-folder to the folder creator. CreateSource
 * looks up the requested type and forwards all other arguments unchanged.
 */
using System;
using System.Collections.Generic;
using DiscUtils;
using JetBrains.Annotations;
using Zaldaro.Contracts;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.AccessibilityFilters;
using Zaldaro.Engine.Common.Search.Sources;
using Zaldaro.Manager;
using Zaldaro.Utilities.Monads;

namespace Zaldaro.Engine.Common.Sources
{
    public sealed class SourceCreator : ISourceCreator
    {
        private readonly IReadOnlyDictionary<SourceType, ISpecificSourceCreator> _mapping;

        public SourceCreator([NotNull] IManagerProvider managerProvider, [NotNull] ISourcePathProvider sourcePathProvider,
            [NotNull] ISourceHashCreator sourceHashCreator, [NotNull] ISourceSanitizer sourceSanitizer, [NotNull] IAccessibilityWriter accessibilityWriter,
            [NotNull] IDiscUtilsSourceAttributeConverter sourceAttributeConverter)
        {
            Contract.RequireNotNull(managerProvider, nameof(managerProvider));
            Contract.RequireNotNull(sourcePathProvider, nameof(sourcePathProvider));
            Contract.RequireNotNull(sourceHashCreator, nameof(sourceHashCreator));
            Contract.RequireNotNull(sourceSanitizer, nameof(sourceSanitizer));
            Contract.RequireNotNull(accessibilityWriter, nameof(accessibilityWriter));
            Contract.RequireNotNull(sourceAttributeConverter, nameof(sourceAttributeConverter));

            // Built once and kept for the object's lifetime; every call reuses these creators and
            // writers.
            var fileInfoWriter = new FileInfoWriter(managerProvider, accessibilityWriter, sourceAttributeConverter);
            var fileCreator = new FileSpecificSourceCreator(managerProvider, sourcePathProvider, sourceHashCreator, sourceSanitizer, fileInfoWriter);

            var dirInfoWriter = new DirectoryInfoWriter(managerProvider, accessibilityWriter, sourceAttributeConverter);
            var dirCreator = new DirectorySpecificSourceCreator(managerProvider, sourcePathProvider, sourceSanitizer, dirInfoWriter);

            // Any type not listed here, including SourceType.Folder, has no creator and makes
            // CreateSource throw.
            _mapping = new Dictionary<SourceType, ISpecificSourceCreator>
            {
                [SourceType.File] = fileCreator,
                [SourceType.Image] = fileCreator,
                [SourceType.DeletedFile] = fileCreator,
                [SourceType.ChildFolder] = dirCreator
            };
        }

        public ISource CreateSource(ISearchInformation searchInfo, IFileSystemEntry file, SourceType sourceType, string cleanedPath, string originalPath, string originalSourceFullPath, string fullPathSourceKey, ISource parentSource, string parentSourcePath)
        {
            // The source type only picks the creator and is not passed on. The file creator always
            // adds its source as SourceType.File, so Image and DeletedFile requests produce File
            // sources, all of them hashed.
            return _mapping.TryGetValue(sourceType, out var creator)
                ? creator.CreateSource(searchInfo, file, cleanedPath, originalPath, originalSourceFullPath, fullPathSourceKey, parentSource, parentSourcePath)
                : throw new InvalidOperationException($"Unable to create source for {file.Path}. Unsupported source type {sourceType} specified.");
        }
    }
}
