// Stand-in for DiscUtils.IDirectory, from an assembly that cannot be had here.
namespace DiscUtils
{
    public interface IDirectory : IFileSystemEntry
    {
        /// <summary>The child directory of that name, or null.</summary>
        IDirectory GetChildDirectory(string name);

        /// <summary>The child file of that name, or null.</summary>
        IFile GetChildFile(string name);
    }
}
