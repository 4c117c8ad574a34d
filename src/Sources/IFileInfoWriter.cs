using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Sources {
    /// <summary>
    /// Outputs the file information for the specified Source
    /// </summary>
    public interface IFileInfoWriter
    {
        /// <summary>
        /// Outputs the file information for the specified Source
        /// </summary>
        void WriteFileInfo( IFileSystemEntry file, ISearchInformation searchInfo, ISource parent, ISource source, string md5Hash, string sha1Hash, string sha256Hash );
    }
}
