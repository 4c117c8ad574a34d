// Stand-in for Zaldaro.Engine.Features.Media.Picture.ThumbnailFeature, from an assembly that cannot be had here.
// Makes picture thumbnails with ThumbnailScaler and hands them back as a ThumbnailPicture (MIME type and stream).
// ThumbnailPicture belongs to the Foundation family, whose constructor (string mimeType, Stream thumbnailStream) is not
// in this branch yet, so it is called through reflection; once the families are merged this can be a plain `new`.
using System;
using System.IO;
using System.Reflection;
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
            try
            {
                return (ThumbnailPicture)Activator.CreateInstance(typeof(ThumbnailPicture), thumbnailMimeType, (Stream)thumbnail);
            }
            catch (Exception ex) when (ex is MissingMethodException || ex is TargetInvocationException)
            {
                thumbnail.Dispose();
                throw new NotSupportedException(
                    "ThumbnailPicture cannot carry a thumbnail: it needs a constructor (string mimeType, Stream thumbnailStream).", ex);
            }
        }
    }
}
