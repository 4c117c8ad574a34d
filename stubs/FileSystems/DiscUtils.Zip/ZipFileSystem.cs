// Stand-in for DiscUtils.Zip.ZipFileSystem, from an assembly that cannot be had here.
// A read-only file system over a zip archive: its entries are files, the folders of their names directories.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DiscUtils.Zip
{
    public sealed class ZipFileSystem : PathFileSystem, IDisposable
    {
        private readonly ZipArchiveReader _archive;
        private readonly string _friendlyName;
        private readonly Dictionary<string, ZipArchiveReaderEntry> _files =
            new Dictionary<string, ZipArchiveReaderEntry>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, SortedSet<string>> _childDirectories =
            new Dictionary<string, SortedSet<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, SortedSet<string>> _childFiles =
            new Dictionary<string, SortedSet<string>>(StringComparer.OrdinalIgnoreCase);

        /// <param name="stream">A seekable stream of the archive.</param>
        /// <param name="friendlyName">The name to show (the archive's file name).</param>
        /// <param name="ownsStream">True to close the stream with the file system.</param>
        public ZipFileSystem(Stream stream, string friendlyName, bool ownsStream)
        {
            _archive = new ZipArchiveReader(stream, ownsStream);
            _friendlyName = string.IsNullOrEmpty(friendlyName) ? "ZIP" : friendlyName;
            _childDirectories[string.Empty] = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            _childFiles[string.Empty] = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in _archive.Entries)
            {
                var path = Normalize(entry.FullName);
                if (path.Length == 0)
                {
                    continue;
                }

                if (entry.IsDirectory)
                {
                    AddDirectory(path);
                    continue;
                }

                AddDirectory(ParentOf(path));
                _files[path] = entry;
                _childFiles[ParentOf(path)].Add(NameOf(path));
            }
        }

        public override string FriendlyName => _friendlyName;

        /// <summary>Every file at or below a directory, as full paths.</summary>
        public IEnumerable<string> GetFiles(string path)
        {
            var p = Normalize(path);
            if (!DirectoryExistsCore(p))
            {
                throw new DirectoryNotFoundException("No such directory in the zip archive: " + path);
            }

            return _files.Keys.Where(f => p.Length == 0 || f.StartsWith(p + Separator, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal).ToList();
        }

        public IContentProvider GetFileContentProvider(string path)
        {
            var p = Normalize(path);
            if (!_files.ContainsKey(p))
            {
                throw new FileNotFoundException("No such file in the zip archive: " + path, path);
            }

            return new StreamContentProvider(() => OpenFileCore(p), () => GetFileLengthCore(p));
        }

        public void Dispose()
        {
            _archive.Dispose();
        }

        protected internal override bool FileExistsCore(string path) => _files.ContainsKey(path);

        protected internal override bool DirectoryExistsCore(string path) => _childDirectories.ContainsKey(path);

        protected internal override FileAttributes GetAttributesCore(string path)
        {
            if (_childDirectories.ContainsKey(path))
            {
                return FileAttributes.Directory | FileAttributes.ReadOnly;
            }

            return _files[path].IsEncrypted ? FileAttributes.ReadOnly | FileAttributes.Encrypted : FileAttributes.ReadOnly;
        }

        protected internal override IEnumerable<string> ListDirectoriesCore(string path) => _childDirectories[path].ToList();

        protected internal override IEnumerable<string> ListFilesCore(string path) => _childFiles[path].ToList();

        protected internal override long GetFileLengthCore(string path) => _files[path].Length;

        protected internal override bool TryGetTimesCore(string path, out DateTime created, out DateTime accessed, out DateTime modified)
        {
            created = accessed = modified = default(DateTime);
            if (!_files.TryGetValue(path, out var entry) || entry.LastWriteTime == DateTime.MinValue)
            {
                return false;
            }

            // A zip keeps only the last write time (local time, no zone).
            created = accessed = modified = entry.LastWriteTime.ToUniversalTime();
            return true;
        }

        protected internal override Stream OpenFileCore(string path)
        {
            if (!_files.TryGetValue(path, out var entry))
            {
                throw new FileNotFoundException("No such file in the zip archive: " + path, path);
            }

            if (entry.IsEncrypted)
            {
                throw new IOException("The zip entry is encrypted: " + path);
            }

            return _archive.Open(entry);
        }

        private void AddDirectory(string path)
        {
            while (!_childDirectories.ContainsKey(path))
            {
                _childDirectories[path] = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
                _childFiles[path] = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
                var parent = ParentOf(path);
                if (!_childDirectories.ContainsKey(parent))
                {
                    AddDirectory(parent);
                }

                _childDirectories[parent].Add(NameOf(path));
            }
        }
    }
}
