// Stand-in for Zaldaro.Engine.Features.Media.Picture.ThumbnailFeature, from an assembly that cannot be had here.
// Makes picture thumbnails with ThumbnailScaler and hands them back as a ThumbnailPicture (MIME type and stream).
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
            var thumbnail = _scaler.Scale(pictureStream, out var thumbnailMimeType);
            return new ThumbnailPicture(thumbnailMimeType, thumbnail);
        }
    }
}
