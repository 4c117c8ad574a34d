/*
 * A location counts as a file or folder only by its own LocationSourceType; the container type
 * plays no part.
 */
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal static class RootSourceLocationExtensions
    {
        internal static bool IsFileOrFolderLocation(this IRootSourceLocation rootSourceLocation)
        {
            return rootSourceLocation.LocationSourceType == SourceType.File ||
                   rootSourceLocation.LocationSourceType == SourceType.Directory;
        }
    }
}
