/*
 * Turns a file-system entry or a raw path into the paths a search needs for one source: the path
 * with its backslashes trimmed, the search's trimmed folder prefix, the path as mapped by the
 * source path provider, and a source key. Both public methods take the same steps. They differ
 * only in whether a deleted-entry object reaches the key generator.
 */
using System;
using DiscUtils;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Common.Api.Sources;
using Zaldaro.Contracts;
using Zaldaro.Engine.Common.Sources;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal sealed class DefaultSourcePathSanitizer : ISourcePathSanitizer
    {
        private readonly ISourcePathProvider _sourcePathProvider;
        private readonly ISourceKeyGenerator _sourceKeyGenerator;

        public DefaultSourcePathSanitizer(ISourcePathProvider sourcePathProvider, ISourceKeyGenerator sourceKeyGenerator)
        {
            Contract.RequireNotNull(sourcePathProvider, nameof(sourcePathProvider));
            Contract.RequireNotNull(sourceKeyGenerator, nameof(sourceKeyGenerator));

            _sourcePathProvider = sourcePathProvider;
            _sourceKeyGenerator = sourceKeyGenerator;
        }

        public PathSanitizerResult CalculateEntrySourcePath(ISearchInformation searchInfo, IFileSystemEntry entry)
        {
            Contract.RequireNotNull(searchInfo, nameof(searchInfo));
            Contract.RequireNotNull(entry, nameof(entry));

            string originalPath = entry.Path;
            originalPath = TrimSlashes(originalPath);

            string cleanedPath = originalPath;
            originalPath = _sourcePathProvider.GetSourcePathForPath(searchInfo.FileSystem, originalPath);

            // The `as` cast passes null for any entry that is not an IDeletedFileSystemEntry.
            string fullPathSourceKey = _sourceKeyGenerator.GetDeletedSourceKey(cleanedPath, entry as IDeletedFileSystemEntry);
            string originalSourceFullPath = TrimSlashes(searchInfo.FileFolderSourcePrefix);
            // A path already under the prefix keeps its key as it is, and any other path gets the
            // prefix joined in front. For prefix "C:\Evidence" and path "C:\Evidence\a.txt" the
            // key is used directly, while path "a.txt" gives CombinePaths("C:\Evidence", key).
            string sourceKey = cleanedPath.StartsWith(originalSourceFullPath) ? fullPathSourceKey : PathHelper.CombinePaths(originalSourceFullPath, fullPathSourceKey);

            // The trimmed path goes into the result's OriginalPath slot and the provider-mapped
            // path into CleanedPath.
            return new PathSanitizerResult(cleanedPath, originalSourceFullPath, originalPath, sourceKey);
        }

        public PathSanitizerResult CalculateSourcePath(ISearchInformation searchInfo, string path)
        {
            // Unlike CalculateEntrySourcePath, this method does not check its arguments, so a null
            // searchInfo or path throws on use.
            path = TrimSlashes(path);

            string cleanedPath = path;
            path = _sourcePathProvider.GetSourcePathForPath(searchInfo.FileSystem, path);
            string fullPathSourceKey = _sourceKeyGenerator.GetDeletedSourceKey(cleanedPath);
            string originalSourceFullPath = TrimSlashes(searchInfo.FileFolderSourcePrefix);
            string sourceKey = cleanedPath.StartsWith(originalSourceFullPath) ? fullPathSourceKey : PathHelper.CombinePaths(originalSourceFullPath, fullPathSourceKey);

            return new PathSanitizerResult(cleanedPath, originalSourceFullPath, path, sourceKey);
        }

        /// <summary>
        /// UNC paths keep their leading pair of backslashes and lose only trailing ones, so
        /// "\\server\share\" becomes "\\server\share". Other paths lose backslashes at both ends,
        /// so "\Folder\a.txt\" becomes "Folder\a.txt".
        /// </summary>
        private static string TrimSlashes(string path)
        {
            return path.StartsWith(@"\\") ? path.TrimEnd('\\') : path.Trim('\\');
        }
    }
}
