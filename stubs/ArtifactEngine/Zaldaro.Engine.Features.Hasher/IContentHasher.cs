// Stand-in for Zaldaro.Engine.Features.Hasher.IContentHasher, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Features.Hasher
{
    public interface IContentHasher { }
}
