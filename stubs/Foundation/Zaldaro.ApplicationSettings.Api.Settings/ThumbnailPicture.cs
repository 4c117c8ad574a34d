// Stand-in for Zaldaro.ApplicationSettings.Api.Settings.ThumbnailPicture, from an assembly that cannot be had here.
// A generated thumbnail: its MIME type and its content; disposing it disposes the content stream.
using System;
using System.IO;

namespace Zaldaro.ApplicationSettings.Api.Settings
{
    public class ThumbnailPicture : IDisposable
    {
        public ThumbnailPicture(string mimeType, Stream thumbnailStream)
        {
            MimeType = mimeType;
            ThumbnailStream = thumbnailStream ?? throw new ArgumentNullException(nameof(thumbnailStream));
        }

        public string MimeType { get; }

        public Stream ThumbnailStream { get; }

        public void Dispose()
        {
            ThumbnailStream.Dispose();
        }
    }
}
