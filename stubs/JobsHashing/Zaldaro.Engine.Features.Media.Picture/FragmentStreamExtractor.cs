// Stand-in for Zaldaro.Engine.Features.Media.Picture.FragmentStreamExtractor, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Features.Media.Picture
{
    public class FragmentStreamExtractor { }
}
