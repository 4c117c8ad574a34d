// Stand-in for Zaldaro.Common.Interfaces.IVerifiedImageHashResult, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Common.Interfaces
{
    /// <summary>
    /// One hash of an image: the hash recorded while imaging and the hash computed when verifying.
    /// </summary>
    public interface IVerifiedImageHashResult
    {
        /// <summary>
        /// The algorithm name, such as MD5 or SHA256 (also used as an XML element name).
        /// </summary>
        string HashType { get; }

        string StoredHash { get; }

        string CalculatedHash { get; }

        bool Verified { get; }
    }
}
