// Stand-in for Zaldaro.Artifacts.Api.Capabilities.Media.PictureSize, from an assembly that cannot be had here.
// Picture sizes a media artifact stores, each with the fragment name it is stored under.
using System;

namespace Zaldaro.Artifacts.Api.Capabilities.Media
{
    public sealed class PictureSize
    {
        public static readonly PictureSize THUMBNAIL = new PictureSize("Thumbnail");
        public static readonly PictureSize THUMBNAIL_LEGACY = new PictureSize("Picture Thumbnail");

        private PictureSize(string fragmentName)
        {
            FragmentName = fragmentName;
        }

        public string FragmentName { get; }

        public override string ToString() => FragmentName;
    }
}
