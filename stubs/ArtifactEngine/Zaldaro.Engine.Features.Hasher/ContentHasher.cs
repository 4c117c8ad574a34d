// Stand-in for Zaldaro.Engine.Features.Hasher.ContentHasher, from an assembly that cannot be had here.
// Reads the content once and feeds MD5, SHA-1 and SHA-256 together.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

        public Task<IReadOnlyDictionary<HashType, string>> HashContent(FileHashListOptions options, object content, long size, CancellationToken cancellationToken)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            return Task.Run(() => Hash(OpenStream(content), size, cancellationToken), cancellationToken);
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

        /// <summary>A Stream is used as is (from its current position); otherwise the content's GetStream() is called.</summary>
        private static Stream OpenStream(object content)
        {
            if (content is Stream stream)
            {
                return new NonClosingStream(stream);
            }

            var getStream = content.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == "GetStream" && m.GetParameters().Length == 0 && typeof(Stream).IsAssignableFrom(m.ReturnType));
            if (getStream == null)
            {
                throw new NotSupportedException($"Cannot read content of type {content.GetType().FullName}: it is neither a Stream nor has a GetStream() method.");
            }

            return (Stream)getStream.Invoke(content, null) ?? throw new InvalidOperationException("The content gave no stream.");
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

        /// <summary>Keeps a caller's stream open when the hasher disposes its reader.</summary>
        private sealed class NonClosingStream : Stream
        {
            private readonly Stream _inner;

            public NonClosingStream(Stream inner)
            {
                _inner = inner;
            }

            public override bool CanRead => _inner.CanRead;
            public override bool CanSeek => _inner.CanSeek;
            public override bool CanWrite => false;
            public override long Length => _inner.Length;
            public override long Position { get => _inner.Position; set => _inner.Position = value; }
            public override void Flush() { }
            public override int Read(byte[] buffer, int offset, int count) => _inner.Read(buffer, offset, count);
            public override long Seek(long offset, SeekOrigin origin) => _inner.Seek(offset, origin);
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}
