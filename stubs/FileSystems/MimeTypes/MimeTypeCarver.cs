// Stand-in for MimeTypes.MimeTypeCarver, from an assembly that cannot be had here.
// The MIME type of content from its first bytes (header signatures).
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MimeTypes
{
    public static class MimeTypeCarver
    {
        public static IReadOnlyList<MimeTypeHeader> Headers { get; } = new List<MimeTypeHeader>
        {
            new MimeTypeHeader("application/pdf", 0, Ascii("%PDF-")),
            new MimeTypeHeader("application/rtf", 0, Ascii("{\\rtf")),
            new MimeTypeHeader("image/jpeg", 0, 0xFF, 0xD8, 0xFF),
            new MimeTypeHeader("image/png", 0, 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A),
            new MimeTypeHeader("image/gif", 0, Ascii("GIF87a")),
            new MimeTypeHeader("image/gif", 0, Ascii("GIF89a")),
            new MimeTypeHeader("image/bmp", 0, Ascii("BM")),
            new MimeTypeHeader("image/tiff", 0, 0x49, 0x49, 0x2A, 0x00),
            new MimeTypeHeader("image/tiff", 0, 0x4D, 0x4D, 0x00, 0x2A),
            new MimeTypeHeader("image/webp", 8, Ascii("WEBP")),
            new MimeTypeHeader("application/zip", 0, 0x50, 0x4B, 0x03, 0x04),
            new MimeTypeHeader("application/gzip", 0, 0x1F, 0x8B),
            new MimeTypeHeader("application/x-7z-compressed", 0, 0x37, 0x7A, 0xBC, 0xAF, 0x27, 0x1C),
            new MimeTypeHeader("application/x-rar-compressed", 0, Ascii("Rar!")),
            new MimeTypeHeader("application/x-sqlite3", 0, Ascii("SQLite format 3")),
            new MimeTypeHeader("application/x-plist", 0, Ascii("bplist")),
            new MimeTypeHeader("application/x-ole-storage", 0, 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1),
            new MimeTypeHeader("application/x-msdownload", 0, Ascii("MZ")),
            new MimeTypeHeader("video/mp4", 4, Ascii("ftyp")),
            new MimeTypeHeader("audio/mpeg", 0, Ascii("ID3")),
            new MimeTypeHeader("audio/wav", 8, Ascii("WAVE")),
            new MimeTypeHeader("video/x-msvideo", 8, Ascii("AVI ")),
            new MimeTypeHeader("text/xml", 0, Ascii("<?xml")),
        };

        /// <summary>The MIME type of the first signature the bytes match (longest signature first), else the default.</summary>
        public static string MimeFromBytes(byte[] bytes)
        {
            var match = Headers.OrderByDescending(h => h.Signature.Length).FirstOrDefault(h => h.Matches(bytes));
            return match?.MimeType ?? MimeTypeMap.DefaultMimeType;
        }

        private static byte[] Ascii(string text) => Encoding.ASCII.GetBytes(text);
    }
}
