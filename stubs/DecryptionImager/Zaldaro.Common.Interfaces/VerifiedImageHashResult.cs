// Stand-in for Zaldaro.Common.Interfaces.VerifiedImageHashResult, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Common.Interfaces
{
    /// <summary>
    /// One hash of an image; verified when both hashes are equal, ignoring case.
    /// </summary>
    public class VerifiedImageHashResult : IVerifiedImageHashResult
    {
        public VerifiedImageHashResult(string hashType, string storedHash, string calculatedHash)
        {
            HashType = hashType;
            StoredHash = storedHash ?? string.Empty;
            CalculatedHash = calculatedHash ?? string.Empty;
        }

        public string HashType { get; }

        public string StoredHash { get; }

        public string CalculatedHash { get; }

        public bool Verified => StoredHash.Length > 0 && string.Equals(StoredHash, CalculatedHash, StringComparison.OrdinalIgnoreCase);
    }
}
