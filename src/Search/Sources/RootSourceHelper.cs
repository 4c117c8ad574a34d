/*
 * Holds path and platform helpers used by the root source factories. They build display paths
 * prefixed with the search name, test whether two platforms mix mobile and computer, and take the
 * last path segment as a source name.
 */
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Axiom.Platform.Api;
using Zaldaro.Utilities.Helpers;
using System;
using System.IO;

namespace Zaldaro.Engine.Common.Search.Sources
{
    internal sealed class RootSourceHelper : IRootSourceHelper
    {
        public string FormatRootSourcePath(string path, ISearchInformation searchInfo)
        {
            var name = searchInfo.Name ?? string.Empty;

            // A GridLocker path that has a snapshot mapping is shown as the search name plus the
            // mapped service. For example, "Case1" and "Mail" give "Case1 - Mail". A blank name
            // gives just "Mail".
            if (searchInfo.Type == SearchType.GridLocker && searchInfo.PathToSnapshotMapping != null && searchInfo.PathToSnapshotMapping.TryGetValue(path, out string service))
            {
                return AppendDashToSource(name) + service;
            }

            // For these four search types the path is ignored, and only the name is returned.
            bool shouldModifyPath = searchInfo.Type != SearchType.CartridgeCloud && searchInfo.Type != SearchType.HomeCloud
                                                                                  && searchInfo.Type != SearchType.SkypeCloud
                                                                                  && searchInfo.Type != SearchType.LogicalEvidenceFile;

            if (shouldModifyPath && !string.IsNullOrEmpty(path))
            {
                return ModifyLogicalSourcePath(path, name, searchInfo);
            }
            // This is also reached when the path is null or empty.
            return name; 
        }

        public bool CheckValidMobileOrComputerPlatform(string platformValue, Platform locationInfoPlatform)
        {
            // An unparseable value throws, so one bad stored attribute fails the whole check.
            if (!Enum.TryParse<Platform>(platformValue, out var platform))
            {
                throw new ArgumentException($"The requested Platform: {platformValue} is not a valid Platform.");
            }

            var combined = platform | locationInfoPlatform;

            // Returns true only when the combined flags fall wholly inside neither AnyMobile nor
            // AnyComputer. For example, a stored mobile platform with a computer location platform
            // gives true.
            return !Platform.AnyMobile.HasFlag(combined) && !Platform.AnyComputer.HasFlag(combined);
        }

        public string GetSourceNameForPath(string path)
        {
            // Separators are trimmed first so that a trailing slash does not leave an empty last
            // segment.
            return path.Trim(Path.DirectorySeparatorChar).GetFileFromPath();
        }

        private string ModifyLogicalSourcePath(string path, string source, ISearchInformation searchInfo)
        {
            // An empty name matches every path here, so the path is returned unchanged.
            if (path.StartsWith(source))
                return path;

            string subPath = path.TrimStart('\\');

            // Beautify runs only when a file system exists and the name is not a "\\" network
            // path.
            if (searchInfo.FileSystem != null && !source.StartsWith(@"\\")) //network path check
            {
                string tmpPath = searchInfo.FileSystem.Beautify(path);
                subPath = tmpPath.TrimStart('\\');
            }
            bool srcEndsWithSlash = source.EndsWith(@"\");
            // Exactly one backslash joins the parts. For example, name "Search1" and path
            // "\Users\a" give "Search1\Users\a".
            return source + (srcEndsWithSlash ? string.Empty : @"\") + subPath;
        }
        
        private string AppendDashToSource(string source)
        {
            return !string.IsNullOrWhiteSpace(source) ? $"{source} - " : string.Empty;
        }
    }
}
