// Stand-in for Zaldaro.Engine.Features.Media.Picture.FragmentStreamExtractor, from an assembly that cannot be had here.
// Opens the content of a hit fragment (see FragmentContent).
using System;
using System.IO;
using Zaldaro.Manager;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Features.Media.Picture
{
    public class FragmentStreamExtractor : IFragmentStreamExtractor
    {
        public Stream GetFragmentStream(ICategorizedHitFragment fragment)
        {
            return FragmentContent.TryOpen(fragment)
                ?? throw new InvalidOperationException("The hit fragment holds no binary content.");
        }
    }
}
