// Stand-in for DiscUtils.IContainerFileSystem, from an assembly that cannot be had here.
// A file system over a container (an encrypted or multi-volume image) whose volumes are searched one by one.
namespace DiscUtils
{
    public interface IContainerFileSystem : IFileSystem
    {
        ContainerInfo Container { get; }

        /// <summary>Drops the container's own part from the front of a path.</summary>
        string RemoveContainerFromPath(string path);
    }
}
