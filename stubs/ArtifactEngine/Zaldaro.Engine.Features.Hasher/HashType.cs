// Stand-in for Zaldaro.Engine.Features.Hasher.HashType, from an assembly that cannot be had here.
// The hash algorithms the content hasher computes.
using System;

namespace Zaldaro.Engine.Features.Hasher
{
    public enum HashType
    {
        MD5,
        SHA1,
        SHA256,
    }
}
