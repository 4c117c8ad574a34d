// Stand-in for DiscUtils.FileSystemInfo, from an assembly that cannot be had here.
// A file system detected on a volume, that can be opened.
using System;

namespace DiscUtils
{
    public class FileSystemInfo
    {
        private readonly Func<IVolumeInfo, IFileSystem> _open;

        public FileSystemInfo(string name, string description, Func<IVolumeInfo, IFileSystem> open)
        {
            Name = name;
            Description = description;
            _open = open ?? throw new ArgumentNullException(nameof(open));
        }

        public string Name { get; }

        public string Description { get; }

        public IFileSystem Open(IVolumeInfo volume)
        {
            return _open(volume);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
