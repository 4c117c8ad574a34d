// Stand-in for DiscUtils.DiscFileSystemAdapter, from an assembly that cannot be had here.
// A file system read by the public DiscUtils packages (LTRData.DiscUtils, under the alias LtrDiscUtils), seen
// through the stand-ins' IFileSystem. Reads are serialised: the package's file systems share one volume stream.
extern alias LtrDiscUtils;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LtrFileSystem = LtrDiscUtils::DiscUtils.DiscFileSystem;

namespace DiscUtils
{
    public class DiscFileSystemAdapter : PathFileSystem, IDisposable
    {
        private readonly LtrFileSystem _fileSystem;
        private readonly Stream _ownedStream;

        public DiscFileSystemAdapter(object discFileSystem, Stream ownedStream = null)
        {
            _fileSystem = discFileSystem as LtrFileSystem ?? throw new ArgumentException("Not a DiscUtils file system.", nameof(discFileSystem));
            _ownedStream = ownedStream;
        }

        public override string FriendlyName => _fileSystem.FriendlyName;

        public override string VolumeLabel
        {
            get
            {
                lock (Gate)
                {
                    try
                    {
                        return (_fileSystem.VolumeLabel ?? string.Empty).Trim();
                    }
                    catch (NotSupportedException)
                    {
                        return string.Empty;
                    }
                }
            }
        }

        /// <summary>The package's file system object, for the subclasses.</summary>
        protected LtrFileSystem Inner => _fileSystem;

        protected object Gate => _fileSystem;

        public void Dispose()
        {
            _fileSystem.Dispose();
            _ownedStream?.Dispose();
        }

        protected internal override bool FileExistsCore(string path)
        {
            lock (Gate)
            {
                return path.Length > 0 && _fileSystem.FileExists(path);
            }
        }

        protected internal override bool DirectoryExistsCore(string path)
        {
            lock (Gate)
            {
                return path.Length == 0 || _fileSystem.DirectoryExists(path);
            }
        }

        protected internal override FileAttributes GetAttributesCore(string path)
        {
            lock (Gate)
            {
                return path.Length == 0 ? FileAttributes.Directory : _fileSystem.GetAttributes(path);
            }
        }

        protected internal override IEnumerable<string> ListDirectoriesCore(string path)
        {
            lock (Gate)
            {
                return _fileSystem.GetDirectories(path).Select(p => NameOf(Normalize(p))).ToList();
            }
        }

        protected internal override IEnumerable<string> ListFilesCore(string path)
        {
            lock (Gate)
            {
                return _fileSystem.GetFiles(path).Select(p => NameOf(Normalize(p))).ToList();
            }
        }

        protected internal override bool TryGetTimesCore(string path, out DateTime created, out DateTime accessed, out DateTime modified)
        {
            created = accessed = modified = default(DateTime);
            if (path.Length == 0)
            {
                return false;
            }

            lock (Gate)
            {
                created = _fileSystem.GetCreationTimeUtc(path);
                accessed = _fileSystem.GetLastAccessTimeUtc(path);
                modified = _fileSystem.GetLastWriteTimeUtc(path);
            }

            return true;
        }

        protected internal override long GetFileLengthCore(string path)
        {
            lock (Gate)
            {
                return _fileSystem.GetFileLength(path);
            }
        }

        protected internal override Stream OpenFileCore(string path)
        {
            lock (Gate)
            {
                return new LockedStream(_fileSystem.OpenFile(path, FileMode.Open, FileAccess.Read), Gate);
            }
        }

        /// <summary>Serialises the reads of one file's stream with the other calls on the file system.</summary>
        private sealed class LockedStream : Stream
        {
            private readonly Stream _inner;
            private readonly object _gate;

            public LockedStream(Stream inner, object gate)
            {
                _inner = inner;
                _gate = gate;
            }

            public override bool CanRead => true;
            public override bool CanSeek => _inner.CanSeek;
            public override bool CanWrite => false;
            public override long Length => _inner.Length;

            public override long Position
            {
                get => _inner.Position;
                set => _inner.Position = value;
            }

            public override void Flush()
            {
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                lock (_gate)
                {
                    return _inner.Read(buffer, offset, count);
                }
            }

            public override long Seek(long offset, SeekOrigin origin) => _inner.Seek(offset, origin);

            public override void SetLength(long value) => throw new NotSupportedException("The stream is read-only.");

            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException("The stream is read-only.");

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    lock (_gate)
                    {
                        _inner.Dispose();
                    }
                }

                base.Dispose(disposing);
            }
        }
    }
}
