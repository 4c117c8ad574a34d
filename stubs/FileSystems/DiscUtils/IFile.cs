// Stand-in for DiscUtils.IFile, from an assembly that cannot be had here.
namespace DiscUtils
{
    public interface IFile : IFileSystemEntry
    {
        /// <summary>The logical size; null where it cannot be known.</summary>
        long? Size { get; }

        IContentProvider Content { get; }
    }
}
