// Stand-in for Zaldaro.Application.Ief.Api.FileHashType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Api
{
    /// <summary>Which hashing implementation computes file hashes.</summary>
    public enum FileHashType
    {
        Native,
        Managed
    }
}
