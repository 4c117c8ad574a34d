// Stand-in for DiscUtils.DotNetWrapper.NativeFileSystem, from an assembly that cannot be had here.
// A file system over a folder of this machine (System.IO): paths are relative to the folder ('\' or '/'
// separated), or full paths under it. Without a folder, the root of this machine's file system.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DiscUtils.DotNetWrapper
{
    public class NativeFileSystem : PathFileSystem
    {
        private readonly string _root;

        public NativeFileSystem()
            : this(Path.GetPathRoot(Environment.CurrentDirectory))
        {
        }

        public NativeFileSystem(string rootFolder)
        {
            if (string.IsNullOrWhiteSpace(rootFolder))
            {
                throw new ArgumentException("A root folder is required.", nameof(rootFolder));
            }

            var os = ToOsSeparators(rootFolder);
            var full = Path.GetFullPath(os);
            var pathRoot = Path.GetPathRoot(full);
            _root = full.Length > pathRoot.Length ? full.TrimEnd(Path.DirectorySeparatorChar) : full;
        }

        /// <summary>The folder of this machine the file system starts at.</summary>
        public string RootFolder => _root;

        public override string FriendlyName => _root;

        public override string VolumeLabel => string.Empty;

        public override string Normalize(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            var os = ToOsSeparators(path);
            if (os.StartsWith(_root, StringComparison.Ordinal)
                && (os.Length == _root.Length || _root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)
                    || os[_root.Length] == Path.DirectorySeparatorChar))
            {
                os = os.Substring(_root.Length);
            }

            return base.Normalize(os);
        }

        /// <summary>The path of this machine for a path of the file system.</summary>
        public string ToOsPath(string path)
        {
            return string.IsNullOrEmpty(path) ? _root : Path.Combine(_root, path.Replace(Separator, Path.DirectorySeparatorChar));
        }

        protected internal override bool FileExistsCore(string path) => File.Exists(ToOsPath(path));

        protected internal override bool DirectoryExistsCore(string path) => Directory.Exists(ToOsPath(path));

        protected internal override FileAttributes GetAttributesCore(string path) => File.GetAttributes(ToOsPath(path));

        protected internal override IEnumerable<string> ListDirectoriesCore(string path)
        {
            return Directory.EnumerateDirectories(ToOsPath(path)).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToList();
        }

        protected internal override IEnumerable<string> ListFilesCore(string path)
        {
            return Directory.EnumerateFiles(ToOsPath(path)).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToList();
        }

        protected internal override bool TryGetTimesCore(string path, out DateTime created, out DateTime accessed, out DateTime modified)
        {
            var os = ToOsPath(path);
            created = File.GetCreationTimeUtc(os);
            accessed = File.GetLastAccessTimeUtc(os);
            modified = File.GetLastWriteTimeUtc(os);
            return true;
        }

        protected internal override long GetFileLengthCore(string path) => new FileInfo(ToOsPath(path)).Length;

        protected internal override Stream OpenFileCore(string path)
        {
            return new FileStream(ToOsPath(path), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        }

        private static string ToOsSeparators(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path.Replace('/', '\\');
        }
    }
}
