// Stand-in for Zaldaro.Engine.Features.Media.Picture.FragmentStreamExtractor, from an assembly that cannot be had here.
// Opens the content of a hit fragment. The fragment's content is reached through the case store's fragment API
// (ICategorizedHitFragment), which has no members here yet, so opening throws.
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
            if (fragment == null)
            {
                throw new ArgumentNullException(nameof(fragment));
            }

            throw new NotSupportedException(
                "Reading a hit fragment's content needs the case store's fragment API (ICategorizedHitFragment), which is not available here.");
        }
    }
}
