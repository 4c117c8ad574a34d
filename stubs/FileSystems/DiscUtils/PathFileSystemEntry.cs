// Stand-in for DiscUtils.PathFileSystemEntry, from an assembly that cannot be had here.
// An entry of a PathFileSystem, by path.
using System.Collections.Generic;
using System.IO;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace DiscUtils
{
    public abstract class PathFileSystemEntry : IFileSystemEntry
    {
        protected PathFileSystemEntry(PathFileSystem fileSystem, string path)
        {
            FileSystem = fileSystem;
            Path = path ?? string.Empty;
        }

        public string Path { get; }

        public string Name => PathFileSystem.NameOf(Path);

        public string FriendlyName => string.IsNullOrEmpty(Path) ? FileSystem.FriendlyName : Name;

        public abstract bool IsDirectory { get; }

        public FileAttributes Attributes => FileSystem.GetAttributesCore(Path);

        protected PathFileSystem FileSystem { get; }

        public abstract bool Exists();

        public bool ParentExists()
        {
            return !string.IsNullOrEmpty(Path) && FileSystem.DirectoryExistsCore(PathFileSystem.ParentOf(Path));
        }

        public IDirectory GetParent()
        {
            return string.IsNullOrEmpty(Path) ? null : new PathDirectoryEntry(FileSystem, PathFileSystem.ParentOf(Path));
        }

        public IFileSystem GetFileSystem() => FileSystem;

        public IEnumerable<ISourceAttribute> GetSourceAttributes() => FileSystem.GetSourceAttributesCore(Path);

        public override string ToString() => Path;

        public override bool Equals(object obj)
        {
            return obj is PathFileSystemEntry other && ReferenceEquals(other.FileSystem, FileSystem) && other.Path == Path
                && other.IsDirectory == IsDirectory;
        }

        public override int GetHashCode() => Path.GetHashCode();
    }
}
