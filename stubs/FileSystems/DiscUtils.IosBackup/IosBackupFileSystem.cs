// Stand-in for DiscUtils.IosBackup.IosBackupFileSystem, from an assembly that cannot be had here.
// The files of an iTunes backup (iOS 10 and later: Manifest.db) under their device paths, "domain\relative path".
// A file's data is read from the backup folder, at "xx\fileID" (xx = the id's first two characters) or "fileID".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DiscUtils.IosBackup
{
    public sealed class IosBackupFileSystem : PathFileSystem, IIosBackupFileSystem
    {
        private readonly IDirectory _backup;
        private readonly Dictionary<string, string> _fileIds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, SortedSet<string>> _childDirectories =
            new Dictionary<string, SortedSet<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, SortedSet<string>> _childFiles =
            new Dictionary<string, SortedSet<string>>(StringComparer.OrdinalIgnoreCase);

        /// <param name="backup">The backup folder.</param>
        /// <param name="entries">Each entry of the manifest: the file id, the domain, the relative path, and whether it is a directory.</param>
        public IosBackupFileSystem(IDirectory backup, IEnumerable<IosBackupManifestEntry> entries)
        {
            _backup = backup ?? throw new ArgumentNullException(nameof(backup));
            _childDirectories[string.Empty] = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            _childFiles[string.Empty] = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in entries)
            {
                var path = Normalize(Combine(entry.Domain ?? string.Empty, Normalize(entry.RelativePath)));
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
                _fileIds[path] = entry.FileId;
                _childFiles[ParentOf(path)].Add(NameOf(path));
            }
        }

        public override string FriendlyName => "iOS Backup";

        public IDirectory OriginalBackupContainer => _backup;

        public byte[] KeybagForFileSystem => null;

        protected internal override bool FileExistsCore(string path) => _fileIds.ContainsKey(path);

        protected internal override bool DirectoryExistsCore(string path) => _childDirectories.ContainsKey(path);

        protected internal override FileAttributes GetAttributesCore(string path)
        {
            return _childDirectories.ContainsKey(path) ? FileAttributes.Directory | FileAttributes.ReadOnly : FileAttributes.ReadOnly;
        }

        protected internal override IEnumerable<string> ListDirectoriesCore(string path) => _childDirectories[path].ToList();

        protected internal override IEnumerable<string> ListFilesCore(string path) => _childFiles[path].ToList();

        protected internal override long GetFileLengthCore(string path)
        {
            return DataFile(path)?.Size ?? 0;
        }

        protected internal override Stream OpenFileCore(string path)
        {
            var data = DataFile(path) ?? throw new FileNotFoundException("The backup holds no data for " + path, path);
            return data.Content.GetStream();
        }

        private IFile DataFile(string path)
        {
            if (!_fileIds.TryGetValue(path, out var id) || string.IsNullOrEmpty(id))
            {
                return null;
            }

            var folder = id.Length > 2 ? _backup.GetChildDirectory(id.Substring(0, 2)) : null;
            return folder?.GetChildFile(id) ?? _backup.GetChildFile(id);
        }

        private void AddDirectory(string path)
        {
            if (_childDirectories.ContainsKey(path))
            {
                return;
            }

            _childDirectories[path] = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            _childFiles[path] = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            var parent = ParentOf(path);
            AddDirectory(parent);
            _childDirectories[parent].Add(NameOf(path));
        }
    }
}
