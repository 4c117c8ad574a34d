// Stand-in for Zaldaro.Engine.Features.Media.Picture.ThumbnailScaler, from an assembly that cannot be had here.
// Scales a picture down with System.Drawing so that its longer side is at most MaxSize pixels (never up), and
// encodes the result as JPEG (PNG for pictures with transparency).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Zaldaro.Engine.Features.Media.Picture
{
    public class ThumbnailScaler
    {
        public const int DefaultMaxSize = 256;

        public ThumbnailScaler()
            : this(DefaultMaxSize)
        {
        }

        public ThumbnailScaler(int maxSize)
        {
            if (maxSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxSize));
            }

            MaxSize = maxSize;
        }

        public int MaxSize { get; }

        /// <summary>The scaled picture, positioned at 0, and its MIME type.</summary>
        public MemoryStream Scale(Stream pictureStream, out string mimeType)
        {
            if (pictureStream == null)
            {
                throw new ArgumentNullException(nameof(pictureStream));
            }

            using (var source = System.Drawing.Image.FromStream(pictureStream, false, true))
            {
                var scale = Math.Min(1.0, (double)MaxSize / Math.Max(source.Width, source.Height));
                var width = Math.Max(1, (int)Math.Round(source.Width * scale));
                var height = Math.Max(1, (int)Math.Round(source.Height * scale));
                var hasAlpha = System.Drawing.Image.IsAlphaPixelFormat(source.PixelFormat);

                using (var thumbnail = new Bitmap(width, height, hasAlpha ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb))
                {
                    using (var graphics = Graphics.FromImage(thumbnail))
                    {
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                        graphics.DrawImage(source, 0, 0, width, height);
                    }

                    var output = new MemoryStream();
                    if (hasAlpha)
                    {
                        thumbnail.Save(output, ImageFormat.Png);
                        mimeType = "image/png";
                    }
                    else
                    {
                        thumbnail.Save(output, ImageFormat.Jpeg);
                        mimeType = "image/jpeg";
                    }

                    output.Position = 0;
                    return output;
                }
            }
        }
    }
}
