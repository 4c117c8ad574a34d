using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Application.Ief.Api.Search;

namespace Zaldaro.Engine.Common.Sources {
    /// <summary>
    /// Provides a deleted source object
    /// </summary>
    public interface IDeletedSourceProvider {
        /// <summary>
        /// Creates a <see cref="ISource">source</see> for a deleted file
        /// <param name="searchInfo">The search information related to the search</param>
        /// <param name="deletedFile">The deleted entry for the deleted file</param>
        /// <param name="sourceType">The source type of the deleted source</param>
        /// </summary>
        ISource CreateSourceForDeleted(ISearchInformation searchInfo, IDeletedFileSystemEntry deletedFile, SourceType sourceType);
    }
}
