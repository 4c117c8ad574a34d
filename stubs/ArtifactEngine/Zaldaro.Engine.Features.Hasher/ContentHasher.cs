// Stand-in for Zaldaro.Engine.Features.Hasher.ContentHasher, from an assembly that cannot be had here.
// Reads the content once and feeds MD5, SHA-1 and SHA-256 together.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Application.Search.Hashing.Files;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Features.Hasher
{
    public class ContentHasher : IContentHasher
    {
        private const int BufferSize = 1024 * 1024;
        private readonly ILogger _logger;

        public ContentHasher(ILogger logger)
        {
            _logger = logger;
        }

        public Task<IReadOnlyDictionary<HashType, string>> HashContent(FileHashListOptions options, DiscUtils.IContentProvider content, long size, CancellationToken cancellationToken)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            return Task.Run(() => Hash(content.GetStream(), size, cancellationToken), cancellationToken);
        }

        private static IReadOnlyDictionary<HashType, string> Hash(Stream stream, long size, CancellationToken cancellationToken)
        {
            var algorithms = new Dictionary<HashType, HashAlgorithm>
            {
                [HashType.MD5] = MD5.Create(),
                [HashType.SHA1] = SHA1.Create(),
                [HashType.SHA256] = SHA256.Create(),
            };
            try
            {
                var buffer = new byte[BufferSize];
                long left = size > 0 ? size : long.MaxValue;
                int read;
                while (left > 0 && (read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    foreach (var algorithm in algorithms.Values)
                    {
                        algorithm.TransformBlock(buffer, 0, read, null, 0);
                    }

                    left -= read;
                }

                var result = new Dictionary<HashType, string>();
                foreach (var pair in algorithms)
                {
                    pair.Value.TransformFinalBlock(new byte[0], 0, 0);
                    result[pair.Key] = ToHex(pair.Value.Hash);
                }

                return result;
            }
            finally
            {
                foreach (var algorithm in algorithms.Values)
                {
                    algorithm.Dispose();
                }

                stream.Dispose();
            }
        }

        private static string ToHex(byte[] hash)
        {
            var builder = new StringBuilder(hash.Length * 2);
            foreach (var b in hash)
            {
                builder.Append(b.ToString("x2"));
            }

            return builder.ToString();
        }
    }
}
