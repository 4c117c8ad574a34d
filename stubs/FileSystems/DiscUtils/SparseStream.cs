// Stand-in for DiscUtils.SparseStream, from an assembly that cannot be had here.
// A seekable stream; FromStream wraps any other stream.
using System;
using System.IO;

namespace DiscUtils
{
    public abstract class SparseStream : Stream
    {
        /// <summary>Wraps a stream; a stream that already is a SparseStream is returned as is.</summary>
        public static SparseStream FromStream(Stream stream, Ownership ownership)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            return stream as SparseStream ?? new WrappingStream(stream, ownership);
        }

        private sealed class WrappingStream : SparseStream
        {
            private readonly Stream _inner;
            private readonly Ownership _ownership;

            public WrappingStream(Stream inner, Ownership ownership)
            {
                _inner = inner;
                _ownership = ownership;
            }

            public override bool CanRead => _inner.CanRead;
            public override bool CanSeek => _inner.CanSeek;
            public override bool CanWrite => _inner.CanWrite;
            public override long Length => _inner.Length;

            public override long Position
            {
                get => _inner.Position;
                set => _inner.Position = value;
            }

            public override void Flush() => _inner.Flush();
            public override int Read(byte[] buffer, int offset, int count) => _inner.Read(buffer, offset, count);
            public override long Seek(long offset, SeekOrigin origin) => _inner.Seek(offset, origin);
            public override void SetLength(long value) => _inner.SetLength(value);
            public override void Write(byte[] buffer, int offset, int count) => _inner.Write(buffer, offset, count);

            protected override void Dispose(bool disposing)
            {
                if (disposing && _ownership == Ownership.Dispose)
                {
                    _inner.Dispose();
                }

                base.Dispose(disposing);
            }
        }
    }
}
