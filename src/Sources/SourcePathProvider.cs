/*
 * Builds display paths for sources. A path comes either from a file system's own source paths or
 * by appending a child to a parent path. Special source types get a fixed parenthesised label
 * instead of the child name. GetSourcePath chooses between the case's stored flat source path and
 * the plain formatted child path, depending on whether the file system supplies source paths.
 */
using DiscUtils;
using DiscUtils.Utilities;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Manager;
using Zaldaro.Utilities.Helpers;

namespace Zaldaro.Engine.Common.Sources
{
    public class SourcePathProvider : ISourcePathProvider
    {
        private const string UnallocatedClusters = "(Unallocated Clusters)";
        private const string FreeQueue = "(Free Queue)";
        private const string FileSlack = "(File Slack)";

        private readonly IManagerProvider _managerProvider;

        public SourcePathProvider(
            IManagerProvider managerProvider)
        {
            _managerProvider = managerProvider;
        }

        public string GetSourcePathForPath(
            IFileSystem fileSystem,
            string originalPath)
        {
            // A null file system, or a null result from it, leaves originalPath unchanged.
            return fileSystem?.GetSourcePathForFile(originalPath) ?? originalPath;
        }

        public string FormatChildSourcePath(
            string parentPath,
            string childPath,
            SourceType sourceType)
        {
            return FormatChildSourcePath(
                parentPath,
                childPath,
                DiscUtilsPathHelper.DefaultPathSeparator,
                sourceType);
        }

        public string FormatChildSourcePath(
            string parentPath,
            string childPath,
            char pathSeparator,
            SourceType sourceType)
        {
            // A blank parent path returns the child path as is, even for the special types below.
            // In that case an unallocated clusters source gets the child name, not the label.
            if (string.IsNullOrWhiteSpace(parentPath))
            {
                return childPath;
            }

            switch (sourceType)
            {
                // For example, parent "Disk1" with child "VSC1" gives "Disk1 - VSC1". The
                // unallocated clusters, free queue and file slack types ignore the child, so
                // "Disk1" becomes "Disk1 (File Slack)".
                case SourceType.SnapshotVolumeCopy:
                    return string.Join(" - ", new[] { parentPath, childPath });
                case SourceType.UnallocatedClusters:
                    return string.Join(" ", new[] { parentPath, UnallocatedClusters });
                case SourceType.FreeQueue:
                    return string.Join(" ", new[] { parentPath, FreeQueue });
                case SourceType.FileSlack:
                    return string.Join(" ", new[] { parentPath, FileSlack });
                default:
                    return PathHelper.CombinePaths(parentPath, pathSeparator, childPath);
            }
        }

        public string GetSourcePath(
            string parentSourcePath,
            string path,
            string sourceValue,
            string originalSourcePath,
            SourceType sourceType,
            ISearchInformation searchInfo)
        {
            // The separator comes from the search's file system when there is one; otherwise the
            // default separator is used.
            char pathSeparator = searchInfo.FileSystem?.FilePathSeparator ??
                                 DiscUtilsPathHelper.DefaultPathSeparator;

            // In this branch, parentSourcePath, sourceValue and sourceType are not used. The flat
            // path of the source registered at originalSourcePath is looked up and joined with
            // path.
            if (searchInfo.FileSystem?.HasSourcePaths ?? false)
            {
                string sourcePath = _managerProvider.Source.GetFlatSourcePathById(
                    searchInfo.GetSourceByPath(originalSourcePath).SourceId);
                return PathHelper.CombinePaths(
                    sourcePath,
                    pathSeparator,
                    path);
            }

            return FormatChildSourcePath(
                parentSourcePath,
                sourceValue,
                pathSeparator,
                sourceType);
        }
    }
}
