/*
 * Creates a case source for a deleted entry by forwarding it, with the requested source type, to a
 * factory delegate supplied at construction.
 */
using System;
using DiscUtils;
using JetBrains.Annotations;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Sources
{
    public sealed class DeletedSourceProvider : IDeletedSourceProvider
    {
        private readonly Func<ISearchInformation, IFileSystemEntry, SourceType, ISource> _createSourceForSanitizedPath;

        /// <summary>
        /// The delegate is stored without a runtime null check, so a null one fails only when
        /// CreateSourceForDeleted first runs.
        /// </summary>
        public DeletedSourceProvider([NotNull] Func<ISearchInformation, IFileSystemEntry, SourceType, ISource> createSourceForSanitizedPath)
        {
            _createSourceForSanitizedPath = createSourceForSanitizedPath;
        }

        public ISource CreateSourceForDeleted(ISearchInformation searchInfo, IDeletedFileSystemEntry deletedFile, SourceType sourceType)
        {
            return _createSourceForSanitizedPath(searchInfo, deletedFile, sourceType);
        }
    }
}
