// Stand-in for Zaldaro.Engine.Features.Media.Picture.IThumbnailFeature, from an assembly that cannot be had here.
using System.IO;
using Zaldaro.ApplicationSettings.Api.Settings;

namespace Zaldaro.Engine.Features.Media.Picture
{
    public interface IThumbnailFeature
    {
        /// <summary>A thumbnail of the picture in <paramref name="pictureStream"/>, whose MIME type is <paramref name="mimeType"/>.</summary>
        ThumbnailPicture GenerateThumbnail(Stream pictureStream, string mimeType);
    }
}
