/*
 * Holds the four strings produced by path sanitizing. None of them can be null, and none can
 * change after construction.
 */
using Zaldaro.Contracts;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public sealed class PathSanitizerResult
    {
        public PathSanitizerResult(string originalPath, string originalSourceFullPath, string cleanedPath, string fullPathSourceKey)
        {
            Contract.RequireNotNull(originalPath, nameof(originalPath));
            Contract.RequireNotNull(originalSourceFullPath, nameof(originalSourceFullPath));
            Contract.RequireNotNull(cleanedPath, nameof(cleanedPath));
            Contract.RequireNotNull(fullPathSourceKey, nameof(fullPathSourceKey));

            OriginalPath = originalPath;
            OriginalSourceFullPath = originalSourceFullPath;
            CleanedPath = cleanedPath;
            FullPathSourceKey = fullPathSourceKey;
        }

        public string OriginalPath { get; }
        public string OriginalSourceFullPath { get; }
        public string CleanedPath { get; }
        public string FullPathSourceKey { get; }

        /// <summary>
        /// Lets callers unpack a result with tuple syntax, such as `var (a, b, c, d) = result;`.
        /// The values come out in the same order as the constructor's parameters.
        /// </summary>
        public void Deconstruct(out string originalPath, out string originalSourceFullPath, out string cleanedPath, out string fullPathSourceKey)
        {
            originalPath = OriginalPath;
            originalSourceFullPath = OriginalSourceFullPath;
            cleanedPath = CleanedPath;
            fullPathSourceKey = FullPathSourceKey;
        }
    }
}
