// Stand-in for Zaldaro.Engine.Features.Hasher.IContentHasher, from an assembly that cannot be had here.
// Hashes a file's content with MD5, SHA-1 and SHA-256.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Application.Search.Hashing.Files;

namespace Zaldaro.Engine.Features.Hasher
{
    public interface IContentHasher
    {
        /// <summary>
        /// Hashes size bytes of content (a Stream, or a file content object with a GetStream() method)
        /// and returns each hash as lowercase hex by type.
        /// </summary>
        Task<IReadOnlyDictionary<HashType, string>> HashContent(FileHashListOptions options, object content, long size, CancellationToken cancellationToken);
    }
}
