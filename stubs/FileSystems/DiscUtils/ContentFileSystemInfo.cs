// Stand-in for DiscUtils.ContentFileSystemInfo, from an assembly that cannot be had here.
// A file system detected on some content (a volume, a snapshot), that can be opened on it.
using System;

namespace DiscUtils
{
    public class ContentFileSystemInfo
    {
        private readonly Func<IContentProvider, IFileSystem> _open;

        public ContentFileSystemInfo(string name, string description, Func<IContentProvider, IFileSystem> open)
        {
            Name = name;
            Description = description;
            _open = open ?? throw new ArgumentNullException(nameof(open));
        }

        public string Name { get; }

        public string Description { get; }

        public IFileSystem Open(IContentProvider content) => _open(content);

        public override string ToString() => Name;
    }
}
