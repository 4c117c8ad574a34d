// Stand-in for Zaldaro.Engine.Features.Hasher.ContentHasher, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Features.Hasher
{
    public class ContentHasher { }
}
