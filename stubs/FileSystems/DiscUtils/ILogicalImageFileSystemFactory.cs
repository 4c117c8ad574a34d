// Stand-in for DiscUtils.ILogicalImageFileSystemFactory, from an assembly that cannot be had here.
namespace DiscUtils
{
    public interface ILogicalImageFileSystemFactory
    {
        /// <summary>A file system over a logical image (a container of files); throws when it cannot be opened.</summary>
        IFileSystem Create(string imagePath, string tempPath);

        bool TryCreate(string imagePath, string tempPath, out IFileSystem fileSystem);
    }
}
