// Stand-in for Zaldaro.Imager.Imaging.ImageHasher, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

namespace Zaldaro.Imager.Imaging
{
    /// <summary>
    /// MD5 and SHA1 of data, as lower-case hex, keyed by algorithm name.
    /// </summary>
    internal sealed class ImageHasher : IDisposable
    {
        private readonly HashAlgorithm _md5 = MD5.Create();
        private readonly HashAlgorithm _sha1 = SHA1.Create();

        public void Add(byte[] buffer, int count)
        {
            _md5.TransformBlock(buffer, 0, count, null, 0);
            _sha1.TransformBlock(buffer, 0, count, null, 0);
        }

        public IReadOnlyDictionary<string, string> Finish()
        {
            _md5.TransformFinalBlock(new byte[0], 0, 0);
            _sha1.TransformFinalBlock(new byte[0], 0, 0);
            return new Dictionary<string, string>
            {
                ["MD5"] = ToHex(_md5.Hash),
                ["SHA1"] = ToHex(_sha1.Hash)
            };
        }

        public static IReadOnlyDictionary<string, string> HashFile(string path, CancellationToken cancellationToken)
        {
            using (var hasher = new ImageHasher())
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var buffer = new byte[1024 * 1024];
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    hasher.Add(buffer, read);
                }
                return hasher.Finish();
            }
        }

        private static string ToHex(byte[] hash)
        {
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
        }

        public void Dispose()
        {
            _md5.Dispose();
            _sha1.Dispose();
        }
    }
}
