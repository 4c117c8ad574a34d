// Stand-in for Zaldaro.Engine.Features.Media.Picture.ThumbnailFeature, from an assembly that cannot be had here.
// Makes picture thumbnails with ThumbnailScaler. The result type ThumbnailPicture (Zaldaro.ApplicationSettings.Api.Settings)
// belongs to another family and has no way to carry the picture yet (it needs a constructor taking the MIME type and the
// stream), so GenerateThumbnail scales the picture and then reports that it cannot hand it back.
using System;
using System.IO;
using Zaldaro.ApplicationSettings.Api.Settings;

namespace Zaldaro.Engine.Features.Media.Picture
{
    public class ThumbnailFeature : IThumbnailFeature
    {
        private readonly ThumbnailScaler _scaler;

        public ThumbnailFeature()
            : this(new ThumbnailScaler())
        {
        }

        public ThumbnailFeature(ThumbnailScaler scaler)
        {
            _scaler = scaler ?? throw new ArgumentNullException(nameof(scaler));
        }

        public ThumbnailPicture GenerateThumbnail(Stream pictureStream, string mimeType)
        {
            using (_scaler.Scale(pictureStream, out _))
            {
                throw new NotSupportedException(
                    "ThumbnailPicture cannot carry a thumbnail yet: it needs a constructor (string mimeType, Stream thumbnailStream).");
            }
        }
    }
}
