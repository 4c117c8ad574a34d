using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;

namespace Zaldaro.Engine.Common.Sources {
    /// <summary>
    /// Calculates the necessary source hashes
    /// </summary>
    public interface ISourceHashCreator{
        /// <summary>
        /// Calculate the MD5 and SHA1 hashes of a supplied file
        /// </summary>
        SourceHashResult CalculateFileHashes(ISearchInformation searchInfo, IFile file );
    }
}
