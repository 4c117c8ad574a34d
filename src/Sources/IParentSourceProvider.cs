using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Sources {
    /// <summary>
    /// Provides a parent object for a source
    /// </summary>
    public interface IParentSourceProvider {
        /// <summary>
        /// Returns the parent source of a source object
        /// </summary>
        /// <param name="searchInfo">The search information related to the search</param>
        /// <param name="entry">The entry used to create the source</param>
        /// <param name="parentFullPath">The parent path for <see cref="IFileSystemEntry"/></param>
        ISource GetParentSource( ISearchInformation searchInfo, IFileSystemEntry entry, string parentFullPath );
    }
}
