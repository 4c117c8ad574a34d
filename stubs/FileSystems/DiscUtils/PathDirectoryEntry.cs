// Stand-in for DiscUtils.PathDirectoryEntry, from an assembly that cannot be had here.
// A directory of a PathFileSystem.
namespace DiscUtils
{
    public sealed class PathDirectoryEntry : PathFileSystemEntry, IDirectory
    {
        public PathDirectoryEntry(PathFileSystem fileSystem, string path)
            : base(fileSystem, path)
        {
        }

        public override bool IsDirectory => true;

        public override bool Exists() => FileSystem.DirectoryExistsCore(Path);

        public IDirectory GetChildDirectory(string name)
        {
            var path = PathFileSystem.Combine(Path, FileSystem.Normalize(name));
            return FileSystem.DirectoryExistsCore(path) ? new PathDirectoryEntry(FileSystem, path) : null;
        }

        public IFile GetChildFile(string name)
        {
            var path = PathFileSystem.Combine(Path, FileSystem.Normalize(name));
            return FileSystem.FileExistsCore(path) ? new PathFileEntry(FileSystem, path) : null;
        }
    }
}
