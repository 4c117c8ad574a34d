/*
 * Declares path-based source creation for files, hiberfil, directories, images and deleted
 * entries. Source creation is split into two steps: a source is created without metadata, and its
 * metadata is completed by a separate call.
 */
using DiscUtils;
using DiscUtils.Ntfs.Entries;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Application.Ief.Api.Search;

namespace Zaldaro.Engine.Common.Search.Sources.Legacy
{
    public interface ILegacyCaseSourceWriter
    {
        ISource CreateSourceForFile(ISearchInformation searchInfo, string path);

        ISource CreateSourceForHiberfil(ISearchInformation searchInfo, string path);

        ISource CreateSourceForDeleted(ISearchInformation searchInfo, IDeletedFileSystemEntry deletedFile, SourceType sourceType);

        ISource CreateSourceForDirectory(ISearchInformation searchInfo, string path);

        ISource CreateSourceForImage(ISearchInformation searchInfo, string path);

        /// <summary>
        /// The overloads come in pairs, and the second of each pair also takes an
        /// IDeletedFileSystemEntry for deleted items.
        /// </summary>
        ISource CreateSourceWithoutMetadata(ISearchInformation searchInfo, string path, SourceType sourceType);

        ISource CreateSourceWithoutMetadata(ISearchInformation searchInfo, string path, SourceType sourceType,
            IDeletedFileSystemEntry deletedEntry);

        /// <summary>
        /// Counterpart to CreateSourceWithoutMetadata with matching parameters; it returns nothing,
        /// so the source is identified only by path and type.
        /// </summary>
        void CompleteSourceMetadata(ISearchInformation searchInfo, string path, SourceType sourceType);

        void CompleteSourceMetadata(ISearchInformation searchInfo, string path, SourceType sourceType,
            IDeletedFileSystemEntry deletedEntry);

        /// <summary>
        /// Works on an existing source object and an IMftOnlyFileSystemEntry rather than on a path.
        /// </summary>
        void CompleteSourceMetadata(ISource source, IMftOnlyFileSystemEntry entry);
    }
}
