// Stand-in for Zaldaro.Axiom.Common.Api.Sources.SourceKeyGenerator, from an assembly that cannot be had here.
// Plain keys: paths, with a marker appended for slack, uninitialized areas, shadow copies and deleted files.
using System;
using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Axiom.Common.Api.Sources
{
    public class SourceKeyGenerator : ISourceKeyGenerator
    {
        private const string FileSlackMarker = "|FileSlack";
        private const string UninitializedFileAreaMarker = "|UninitializedFileArea";
        private const string VolumeShadowCopyMarker = "|VSS:";
        private const string DeletedMarker = "|Deleted:";

        public string GetRootSourceKey(ISource rootSource)
        {
            if (rootSource == null)
            {
                throw new ArgumentNullException(nameof(rootSource));
            }
            return rootSource.Location ?? rootSource.Value;
        }

        public string GetSourceKeyForPath(string path, string prefix, char? separator)
        {
            var separatorText = (separator ?? '\\').ToString();
            var trimmedPath = (path ?? string.Empty).Trim(separatorText[0]);
            if (string.IsNullOrEmpty(prefix))
            {
                return trimmedPath;
            }
            var trimmedPrefix = prefix.TrimEnd(separatorText[0]);
            return trimmedPath.Length == 0 ? trimmedPrefix : trimmedPrefix + separatorText + trimmedPath;
        }

        public string GetSourceKeyForPath(string path, ISource parentSource, char? separator)
        {
            return GetSourceKeyForPath(path, GetRootSourceKey(parentSource), separator);
        }

        public string GetFileSlackSourceKey(string parentSourceKey)
        {
            return parentSourceKey + FileSlackMarker;
        }

        public string GetUninitializedFileAreaSourceKey(string parentSourceKey)
        {
            return parentSourceKey + UninitializedFileAreaMarker;
        }

        public string GetVolumeShadowCopySourceKey(string rootSourceKey, string volumeShadowCopyId)
        {
            return rootSourceKey + VolumeShadowCopyMarker + volumeShadowCopyId;
        }

        public string GetDeletedSourceKey(string path, IDeletedFileSystemEntry deletedEntry = null)
        {
            return deletedEntry == null ? path : path + DeletedMarker + deletedEntry;
        }

        public string GetDeletedSourceKey(string sourceKey, string uniqueDeletedFileId)
        {
            return string.IsNullOrEmpty(uniqueDeletedFileId) ? sourceKey : sourceKey + DeletedMarker + uniqueDeletedFileId;
        }

        public string GetDeletedSourceKeyForParentFolder(string parentFolderKey, IDeletedFileSystemEntry deletedEntry)
        {
            // Deleted entries hang under the folder they were found in, like live ones.
            return parentFolderKey;
        }
    }
}
