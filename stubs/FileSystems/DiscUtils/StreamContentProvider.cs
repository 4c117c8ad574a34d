// Stand-in for DiscUtils.StreamContentProvider, from an assembly that cannot be had here.
// An IContentProvider over a factory of plain streams (a file of this machine, a zip entry, a disk region).
using System;
using System.IO;

namespace DiscUtils
{
    public sealed class StreamContentProvider : IContentProvider
    {
        private readonly Func<Stream> _open;
        private readonly Func<long> _length;

        public StreamContentProvider(Func<Stream> open, Func<long> length)
        {
            _open = open ?? throw new ArgumentNullException(nameof(open));
            _length = length ?? throw new ArgumentNullException(nameof(length));
        }

        public long Length => _length();

        public SparseStream GetStream()
        {
            return SparseStream.FromStream(_open(), Ownership.Dispose);
        }
    }
}
