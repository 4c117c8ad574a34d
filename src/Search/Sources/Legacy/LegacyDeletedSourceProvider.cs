/*
 * Creates sources for deleted file system entries by passing each entry and its own path to a
 * creation callback supplied by the writer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Engine.Common.Sources;
using DiscUtils;

namespace Zaldaro.Engine.Common.Search.Sources.Legacy
{
    public sealed class LegacyDeletedSourceProvider : IDeletedSourceProvider
    {
        /// <summary>
        /// The callback is LegacyCaseSourceWriter's sanitized-path creator.
        /// </summary>
        private readonly Func<ISearchInformation, string, SourceType, IDeletedFileSystemEntry, ISource> _createSourceForSanitizedPath;

        public LegacyDeletedSourceProvider(Func<ISearchInformation, string, SourceType, IDeletedFileSystemEntry, ISource> createSourceForSanitizedPath)
        {
            _createSourceForSanitizedPath = createSourceForSanitizedPath;
        }

        [SuppressMessage("Microsoft.Reliability",
                         "CA2000:Dispose objects before losing scope",
                         Justification = "Ownership of the entry is transferred to the source")]
        public ISource CreateSourceForDeleted(ISearchInformation searchInfo, IDeletedFileSystemEntry deletedFile, SourceType sourceType)
        {
            // The entry is passed along with its path, so the key, parent and hashing all use the
            // deleted entry. A null entry fails here on its Path.
            return _createSourceForSanitizedPath(searchInfo, deletedFile.Path, sourceType, deletedFile);
        }
    }
}
