// Stand-in for Zaldaro.Application.Search.Hashing.Files.FileHashListOptions, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using Zaldaro.Application.Ief.Api;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Data.Hashing;

namespace Zaldaro.Application.Search.Hashing.Files
{
    /// <summary>
    /// The file hashing settings of a search. Its public properties are what the scan definition's JSON holds; the
    /// hash lookup and the skip list are not written.
    /// </summary>
    public class FileHashListOptions : IFileHashListOptions
    {
        private readonly HashSet<string> _filesToSkip = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly IHashLookup _hashLookup;

        public FileHashListOptions(bool fileSkippingEnabled, IHashLookup hashLookup, long maximumFileSizeToHashMb,
            FileHashType selectedFileHashType, bool fileHashingEnabled)
        {
            FileSkippingEnabled = fileSkippingEnabled;
            _hashLookup = hashLookup;
            MaximumFileSizeToHashMb = maximumFileSizeToHashMb;
            SelectedFileHashType = selectedFileHashType;
            FileHashingEnabled = fileHashingEnabled;
        }

        public bool FileSkippingEnabled { get; }

        /// <summary>Files larger than this many MB are not hashed.</summary>
        public long MaximumFileSizeToHashMb { get; }

        public FileHashType SelectedFileHashType { get; }

        public bool FileHashingEnabled { get; }

        /// <summary>The hash lookup these options were made with (the hash-list database), if any.</summary>
        internal IHashLookup HashLookup => _hashLookup;

        ICollection<string> IFileHashListOptions.FilesToSkip => _filesToSkip;

        /// <summary>Adds hashes (MD5 or SHA1, hex) of files to leave out of the search.</summary>
        public void AddFilesToSkip(IEnumerable<string> hashes)
        {
            foreach (var hash in hashes ?? Array.Empty<string>())
            {
                if (!string.IsNullOrWhiteSpace(hash))
                {
                    _filesToSkip.Add(hash.Trim());
                }
            }
        }
    }
}
