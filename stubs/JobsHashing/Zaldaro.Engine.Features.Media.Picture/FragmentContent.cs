// Stand-in for Zaldaro.Engine.Features.Media.Picture.FragmentContent, from an assembly that cannot be had here.
// Opens the binary content of a hit fragment: a Stream or byte[] value of the fragment.
using System;
using System.IO;
using Zaldaro.Model.Case;

namespace Zaldaro.Engine.Features.Media.Picture
{
    public static class FragmentContent
    {
        /// <summary>The fragment's content, or null when it holds no binary content.</summary>
        public static Stream TryOpen(ICategorizedHitFragment fragment)
        {
            if (fragment == null)
            {
                throw new ArgumentNullException(nameof(fragment));
            }

            if (fragment.TryGetValue(out Stream stream) && stream != null)
            {
                if (stream.CanSeek)
                {
                    stream.Position = 0;
                }

                return stream;
            }

            if (fragment.TryGetValue(out byte[] bytes) && bytes != null)
            {
                return new MemoryStream(bytes, false);
            }

            return null;
        }
    }
}
