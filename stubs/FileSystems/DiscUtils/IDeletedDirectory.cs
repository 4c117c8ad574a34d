// Stand-in for DiscUtils.IDeletedDirectory, from an assembly that cannot be had here.
namespace DiscUtils
{
    public interface IDeletedDirectory : IDeletedFileSystemEntry, IDirectory
    {
    }
}
