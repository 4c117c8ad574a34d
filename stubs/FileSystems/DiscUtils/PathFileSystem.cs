// Stand-in for DiscUtils.PathFileSystem, from an assembly that cannot be had here.
// Base of the stand-in file systems: paths are relative to the root, '\' separated ("" is the root); the
// subclass gives the few primitives (what exists, listings, sizes, times, streams) and this class builds the
// IFileSystem calls and the file and directory entries on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DiscUtils.Reporting;
using DiscUtils.Sources.Attributes;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Utilities.Monads;

namespace DiscUtils
{
    public abstract class PathFileSystem : IFileSystem
    {
        public const char Separator = '\\';

        public abstract string FriendlyName { get; }

        public virtual string VolumeLabel => string.Empty;

        public char FilePathSeparator => Separator;

        public virtual long ClusterSize => 4096;

        public IDirectory Root => new PathDirectoryEntry(this, string.Empty);

        public virtual void Initialize(IOptional<IDiscUtilsReporter> reporter, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
        }

        public bool Exists(string path)
        {
            var p = Normalize(path);
            return FileExistsCore(p) || DirectoryExistsCore(p);
        }

        public bool FileExists(string path) => FileExistsCore(Normalize(path));

        public bool DirectoryExists(string path) => DirectoryExistsCore(Normalize(path));

        public FileAttributes GetAttributes(string path)
        {
            var p = Normalize(path);
            if (!FileExistsCore(p) && !DirectoryExistsCore(p))
            {
                throw new FileNotFoundException("No such file or directory: " + path, path);
            }

            return GetAttributesCore(p);
        }

        public IEnumerable<string> GetDirectories(string path)
        {
            var p = Normalize(path);
            if (!DirectoryExistsCore(p))
            {
                throw new DirectoryNotFoundException("No such directory: " + path);
            }

            return ListDirectoriesCore(p).Select(name => Combine(p, name)).ToList();
        }

        public IEnumerable<string> GetFiles(string path, string searchPattern)
        {
            var p = Normalize(path);
            if (!DirectoryExistsCore(p))
            {
                throw new DirectoryNotFoundException("No such directory: " + path);
            }

            var regex = PatternToRegex(searchPattern);
            return ListFilesCore(p).Where(name => regex == null || regex.IsMatch(name)).Select(name => Combine(p, name)).ToList();
        }

        public IFile GetFile(string path)
        {
            var p = Normalize(path);
            return FileExistsCore(p) ? new PathFileEntry(this, p) : null;
        }

        public bool TryGetFile(string path, out IFile file)
        {
            file = GetFile(path);
            return file != null;
        }

        public IDirectory GetDirectory(string path)
        {
            var p = Normalize(path);
            return DirectoryExistsCore(p) ? new PathDirectoryEntry(this, p) : null;
        }

        public virtual long GetClusterByteOffset(long cluster)
        {
            return cluster * ClusterSize;
        }

        public virtual bool HasSourcePaths => false;

        public IFileSystemEntry GetEntry(string path)
        {
            return (IFileSystemEntry)GetFile(path) ?? GetDirectory(path);
        }

        public virtual string GetSourcePathForFile(string path)
        {
            return path;
        }

        public string Beautify(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            var unc = path.StartsWith("\\\\", StringComparison.Ordinal);
            var text = Regex.Replace(path.Replace('/', Separator), @"\\{2,}", "\\");
            return unc ? "\\" + text : text;
        }

        public override string ToString() => FriendlyName;

        /// <summary>A path in this file system's form: '\' separated, no leading or trailing separator.</summary>
        public virtual string Normalize(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            var text = path.Replace('/', Separator);
            text = Regex.Replace(text, @"\\{2,}", "\\");
            return text.Trim(Separator);
        }

        internal static string Combine(string parent, string name)
        {
            return string.IsNullOrEmpty(parent) ? name : parent + Separator + name;
        }

        internal static string ParentOf(string path)
        {
            var i = path.LastIndexOf(Separator);
            return i < 0 ? string.Empty : path.Substring(0, i);
        }

        internal static string NameOf(string path)
        {
            var i = path.LastIndexOf(Separator);
            return i < 0 ? path : path.Substring(i + 1);
        }

        /// <summary>The attributes of an entry: its file system, logical size, file attributes and times (where known).</summary>
        internal virtual IEnumerable<ISourceAttribute> GetSourceAttributesCore(string path)
        {
            var attributes = new List<ISourceAttribute>
            {
                new DiscUtilsSourceAttribute(SourceAttributeTypes.FileSystem, FriendlyName),
            };
            bool isFile = FileExistsCore(path);
            if (!isFile && !DirectoryExistsCore(path))
            {
                return attributes;
            }

            if (isFile)
            {
                attributes.Add(DiscUtilsSourceAttribute.Of(SourceAttributeTypes.LogicalFileSize, GetFileLengthCore(path)));
            }
            else
            {
                attributes.Add(DiscUtilsSourceAttribute.Of(SourceAttributeTypes.ChildCount, ListDirectoriesCore(path).Count() + ListFilesCore(path).Count()));
            }

            attributes.Add(new DiscUtilsSourceAttribute(SourceAttributeTypes.FileAttribute, GetAttributesCore(path).ToString()));
            if (TryGetTimesCore(path, out var created, out var accessed, out var modified))
            {
                attributes.Add(DiscUtilsSourceAttribute.Of(SourceAttributeTypes.CreationTimestamp, created));
                attributes.Add(DiscUtilsSourceAttribute.Of(SourceAttributeTypes.LastAccessTimestamp, accessed));
                attributes.Add(DiscUtilsSourceAttribute.Of(SourceAttributeTypes.LastModifiedTimestamp, modified));
            }

            return attributes;
        }

        /// <summary>The creation, last access and last write times (UTC) of an entry; false where the file system keeps none.</summary>
        protected internal virtual bool TryGetTimesCore(string path, out DateTime created, out DateTime accessed, out DateTime modified)
        {
            created = accessed = modified = default(DateTime);
            return false;
        }

        protected internal abstract bool FileExistsCore(string path);

        protected internal abstract bool DirectoryExistsCore(string path);

        protected internal abstract FileAttributes GetAttributesCore(string path);

        /// <summary>Names of the directories directly under a directory.</summary>
        protected internal abstract IEnumerable<string> ListDirectoriesCore(string path);

        /// <summary>Names of the files directly under a directory.</summary>
        protected internal abstract IEnumerable<string> ListFilesCore(string path);

        protected internal abstract long GetFileLengthCore(string path);

        protected internal abstract Stream OpenFileCore(string path);

        private static Regex PatternToRegex(string pattern)
        {
            if (string.IsNullOrEmpty(pattern) || pattern == "*" || pattern == "*.*")
            {
                return null;
            }

            var sb = new StringBuilder("^");
            foreach (var c in pattern)
            {
                sb.Append(c == '*' ? ".*" : c == '?' ? "." : Regex.Escape(c.ToString()));
            }

            return new Regex(sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }
}
