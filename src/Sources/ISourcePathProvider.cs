using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using DiscUtils;

namespace Zaldaro.Engine.Common.Sources {
    /// <summary>
    /// Provides the complete source object path for a file system and full object path
    /// </summary>
    public interface ISourcePathProvider {
        /// <summary>
        /// Provides the complete source object path for the fileSystem and full object path provided.
        /// </summary>
        string GetSourcePathForPath(IFileSystem fileSystem, string originalPath);

        /// <summary>
        /// Provides the source object path based on the parent source directory and direct path provided.
        /// </summary>
        string FormatChildSourcePath( string parentPath, string childPath, SourceType sourceType );

        /// <summary>
        ///  Provides the source object path based on the parent source directory and direct path provided.
        /// </summary>
        string FormatChildSourcePath( string parentPath, string childPath, char pathSeparator, SourceType sourceType );

        /// <summary>
        /// Generates a source value for a given file
        /// </summary>
        string GetSourcePath( string parentSourcePath, string path, string sourceValue, string originalSourcePath,  SourceType sourceType, ISearchInformation searchInfo );
    }
}
