// Stand-in for Zaldaro.Engine.Features.Hasher.HashType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Features.Hasher
{
    public static class HashType { }
}
