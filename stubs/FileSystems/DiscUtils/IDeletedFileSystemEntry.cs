// Stand-in for DiscUtils.IDeletedFileSystemEntry, from an assembly that cannot be had here.
namespace DiscUtils
{
    public interface IDeletedFileSystemEntry : IFileSystemEntry
    {
        /// <summary>Unique id of the deleted entry within its file system.</summary>
        long Id { get; }

        DeletedProperties DeletedProperties { get; }
    }
}
