// Stand-in for DiscUtils.PathFileEntry, from an assembly that cannot be had here.
// A file of a PathFileSystem: size and content read from it on demand.
namespace DiscUtils
{
    public sealed class PathFileEntry : PathFileSystemEntry, IFile
    {
        public PathFileEntry(PathFileSystem fileSystem, string path)
            : base(fileSystem, path)
        {
        }

        public override bool IsDirectory => false;

        public long? Size => FileSystem.FileExistsCore(Path) ? FileSystem.GetFileLengthCore(Path) : (long?)null;

        public IContentProvider Content => new StreamContentProvider(() => FileSystem.OpenFileCore(Path), () => FileSystem.GetFileLengthCore(Path));

        public override bool Exists() => FileSystem.FileExistsCore(Path);
    }
}
