// Stand-in for DiscUtils.ThreadSafeRefCountStream, from an assembly that cannot be had here.
// Views over one shared stream: each view keeps its own position, reads are serialised on the shared stream,
// and the shared stream is disposed (if owned) when the last view is disposed.
using System;
using System.IO;

namespace DiscUtils
{
    public class ThreadSafeRefCountStream : SparseStream
    {
        private readonly Shared _shared;
        private long _position;
        private bool _disposed;

        public ThreadSafeRefCountStream(SparseStream toWrap, Ownership ownership)
        {
            if (toWrap == null)
            {
                throw new ArgumentNullException(nameof(toWrap));
            }

            _shared = new Shared(toWrap, ownership);
            _shared.AddRef();
        }

        private ThreadSafeRefCountStream(Shared shared)
        {
            _shared = shared;
            _shared.AddRef();
        }

        public override bool CanRead => !_disposed && _shared.Stream.CanRead;
        public override bool CanSeek => !_disposed;
        public override bool CanWrite => false;

        public override long Length
        {
            get
            {
                lock (_shared)
                {
                    return _shared.Stream.Length;
                }
            }
        }

        public override long Position
        {
            get => _position;
            set => _position = value;
        }

        /// <summary>Opens another view over the same shared stream, starting at position 0.</summary>
        public SparseStream OpenView()
        {
            CheckDisposed();
            return new ThreadSafeRefCountStream(_shared);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckDisposed();
            lock (_shared)
            {
                _shared.Stream.Position = _position;
                int read = _shared.Stream.Read(buffer, offset, count);
                _position += read;
                return read;
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            CheckDisposed();
            long target = origin == SeekOrigin.Begin ? offset : origin == SeekOrigin.Current ? _position + offset : Length + offset;
            if (target < 0)
            {
                throw new IOException("Attempt to move before the beginning of the stream.");
            }

            _position = target;
            return _position;
        }

        public override void Flush()
        {
        }

        public override void SetLength(long value) => throw new NotSupportedException("The stream is read-only.");

        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException("The stream is read-only.");

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _disposed = true;
                _shared.Release();
            }

            base.Dispose(disposing);
        }

        private void CheckDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(ThreadSafeRefCountStream));
            }
        }

        private sealed class Shared
        {
            private readonly Ownership _ownership;
            private int _refs;

            public Shared(SparseStream stream, Ownership ownership)
            {
                Stream = stream;
                _ownership = ownership;
            }

            public SparseStream Stream { get; }

            public void AddRef()
            {
                lock (this)
                {
                    _refs++;
                }
            }

            public void Release()
            {
                lock (this)
                {
                    _refs--;
                    if (_refs == 0 && _ownership == Ownership.Dispose)
                    {
                        Stream.Dispose();
                    }
                }
            }
        }
    }
}
