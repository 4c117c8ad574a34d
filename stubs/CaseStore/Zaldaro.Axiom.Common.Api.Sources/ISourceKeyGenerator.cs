// Stand-in for Zaldaro.Axiom.Common.Api.Sources.ISourceKeyGenerator, from an assembly that cannot be had here.
using DiscUtils;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Axiom.Common.Api.Sources
{
    /// <summary>Makes the keys under which sources are remembered during a scan (explored sources).</summary>
    public interface ISourceKeyGenerator
    {
        string GetRootSourceKey(ISource rootSource);

        string GetSourceKeyForPath(string path, string prefix, char? separator);

        /// <summary>The key of a path under a root-level source (a device or volume).</summary>
        string GetSourceKeyForPath(string path, ISource parentSource, char? separator);

        string GetFileSlackSourceKey(string parentSourceKey);

        string GetUninitializedFileAreaSourceKey(string parentSourceKey);

        string GetVolumeShadowCopySourceKey(string rootSourceKey, string volumeShadowCopyId);

        /// <summary>The key of a deleted entry; the path unchanged when there is no deleted entry.</summary>
        string GetDeletedSourceKey(string path, IDeletedFileSystemEntry deletedEntry = null);

        /// <summary>The key of a deleted file known by its unique deleted-file id.</summary>
        string GetDeletedSourceKey(string sourceKey, string uniqueDeletedFileId);

        string GetDeletedSourceKeyForParentFolder(string parentFolderKey, IDeletedFileSystemEntry deletedEntry);
    }
}
