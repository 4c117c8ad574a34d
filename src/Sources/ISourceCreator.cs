using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Application.Ief.Api.Search;

namespace Zaldaro.Engine.Common.Sources {
    /// <summary>
    /// Given the <see cref="IFileSystemEntry"/> and paths, assembles a Source
    /// </summary>
    public interface ISourceCreator
    {
        /// <summary>
        /// Assembles a source and returns it.
        /// </summary>
        /// <param name="searchInfo">The search information related to the search</param>
        /// <param name="file">The entry that the source will be created for</param>
        /// <param name="sourceType">The method in which the source was discovered.</param>
        /// <param name="cleanedPath">The path to the file that has been stripped down</param>
        /// <param name="originalPath">The original, unmodified path to the file</param>
        /// <param name="originalSourceFullPath">The full source path of the original, unmodified path to the file</param>
        /// <param name="fullPathSourceKey">The key used to find unique source values</param>
        /// <param name="parentSource">The parent source of the file</param>
        /// <param name="parentSourcePath">The parent path for <see cref="IFileSystemEntry"/></param>
        ISource CreateSource(ISearchInformation searchInfo, IFileSystemEntry file, SourceType sourceType, string cleanedPath, string originalPath, string originalSourceFullPath,
            string fullPathSourceKey, ISource parentSource,  string parentSourcePath );
    }
}
