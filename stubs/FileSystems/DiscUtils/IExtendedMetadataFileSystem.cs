// Stand-in for DiscUtils.IExtendedMetadataFileSystem, from an assembly that cannot be had here.
namespace DiscUtils
{
    public interface IExtendedMetadataFileSystem : IFileSystem
    {
        /// <summary>Reads extra metadata (a file) that describes the file system's entries.</summary>
        void AddMetadata(IFile metadataFile);
    }
}
