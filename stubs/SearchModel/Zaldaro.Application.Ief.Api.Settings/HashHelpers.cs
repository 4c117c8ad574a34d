// Stand-in for Zaldaro.Application.Ief.Api.Settings.HashHelpers, from an assembly that cannot be had here.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Zaldaro.Application.Ief.Api.Settings
{
    public static class HashHelpers
    {
        /// <summary>The hash of the text's UTF-8 bytes, as lowercase hex.</summary>
        public static string GetHash(HashAlgorithm algorithm, string text)
        {
            if (algorithm == null)
            {
                throw new ArgumentNullException(nameof(algorithm));
            }

            var hash = algorithm.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
            var hex = new StringBuilder(hash.Length * 2);
            foreach (var b in hash)
            {
                hex.Append(b.ToString("x2"));
            }

            return hex.ToString();
        }
    }
}
