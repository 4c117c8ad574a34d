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
        /// Hashes size bytes of the content and returns each hash as lowercase hex by type.
        /// </summary>
        Task<IReadOnlyDictionary<HashType, string>> HashContent(FileHashListOptions options, DiscUtils.IContentProvider content, long size, CancellationToken cancellationToken);
    }
}
