/*
 * Decodes a stream as text with a fixed encoding for a fixed set of MIME types. The constructors
 * are private, so the two shared UTF-8 instances, for HTML and plain text, are the only ones.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using MimeTypes;

namespace Zaldaro.Engine.Common.Search.TextExtraction
{
    public sealed class EncodingTextExtractor : ITextExtractor
    {
        public static ITextExtractor Html { get; } = new EncodingTextExtractor(Encoding.UTF8, MimeTypeMap.GetMimeType(CommonMimeTypes.Html));
        public static ITextExtractor PlainText { get; } = new EncodingTextExtractor(Encoding.UTF8, MimeTypeMap.GetMimeType(CommonMimeTypes.PlainText));

        private readonly Encoding _encoding;
        private readonly IReadOnlyCollection<string> _mimeTypes;

        private EncodingTextExtractor(Encoding encoding, params string[] mimeTypes)
            : this(encoding, mimeTypes.AsEnumerable())
        {
        }

        private EncodingTextExtractor(Encoding encoding, IEnumerable<string> mimeTypes)
        {
            _encoding = encoding;
            // ToArray takes a snapshot of the given sequence.
            _mimeTypes = mimeTypes.ToArray();
        }

        public IEnumerable<string> SupportedMimeTypes => _mimeTypes;

        public string ParseFileContents(Stream stream, string mimeType)
        {
            Contract.RequireNotNull(stream, nameof(stream));

            // StreamReader checks for a byte order mark and can switch from UTF-8 when it finds
            // one. Disposing the reader also disposes the passed stream.
            using (var sr = new StreamReader(stream, _encoding))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
