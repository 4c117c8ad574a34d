/*
 * Hashes a file's content with the injected content hasher and returns MD5, SHA-1 and SHA-256
 * strings in a SourceHashResult, which FileSpecificSourceCreator takes apart by deconstruction.
 * Any failure is logged and yields null for all three hashes. A hash type the hasher did not
 * return is null on its own.
 */
using System;
using System.Threading;
using DiscUtils;
using JetBrains.Annotations;
using Zaldaro.Contracts;
using Zaldaro.Application.Ief.Api.Search;
using Zaldaro.Data.Hashing;
using Zaldaro.Engine.Features.Hasher;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Sources
{
    public sealed class SourceHashCreator : ISourceHashCreator
    {
        private readonly IContentHasher _contentHasher;
        private readonly ILogger _logger;

        public SourceHashCreator([NotNull] IContentHasher contentHasher, [NotNull] ILogger logger)
        {
            Contract.RequireNotNull(contentHasher, nameof(contentHasher));
            Contract.RequireNotNull(logger, nameof(logger));

            _contentHasher = contentHasher;
            _logger = logger;
        }

        public SourceHashResult CalculateFileHashes(ISearchInformation searchInfo, IFile file)
        {
            string md5Hash = null;
            string sha1Hash = null;
            string sha256Hash = null;

            try
            {
                // Blocks on the hashing task, so a failure arrives as an exception here and is
                // caught below. A file with no known Size is hashed with a length of 0.
                var hashes = _contentHasher.HashContent(searchInfo.FileHashListOptions, file.Content, file.Size ?? 0, CancellationToken.None).Result;

                hashes.TryGetValue(HashType.MD5, out md5Hash);
                hashes.TryGetValue(HashType.SHA1, out sha1Hash);
                hashes.TryGetValue(HashType.SHA256, out sha256Hash);
            }
            catch (Exception e)
            {
                // Logged at Info level and swallowed, so callers always get a result and never see
                // the exception.
                _logger.Info($"Could not create hash for file {file}", e);
            }

            return new SourceHashResult(md5Hash, sha1Hash, sha256Hash);
        }
    }


    public sealed class SourceHashResult
    {
        public SourceHashResult(string md5Hash, string sha1Hash, string sha256Hash)
        {
            MD5Hash = md5Hash;
            SHA1Hash = sha1Hash;
            SHA256Hash = sha256Hash;
        }

        public string MD5Hash { get; }
        public string SHA1Hash { get; }
        public string SHA256Hash { get; }
        /// <summary>
        /// Enables var (md5, sha1, sha256) = result, in the same order as the constructor.
        /// </summary>
        public void Deconstruct(out string md5Hash, out string sha1Hash, out string sha256Hash)
        {
            md5Hash = MD5Hash;
            sha1Hash = SHA1Hash;
            sha256Hash = SHA256Hash;
        }
    }
}
