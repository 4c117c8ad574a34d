/*
 * Declares which document MIME types are parsed by the injected text parser and forwards parsing
 * to it unchanged. The type list is built once per process and shared by every instance, and the
 * extractor adds only a null check on the stream.
 */
using System.Collections.Generic;
using System.IO;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using MimeTypes;

namespace Zaldaro.Engine.Common.Search.TextExtraction
{
    public sealed class DocumentTextExtractor : ITextExtractor
    {
        /// <summary>
        /// Entries are resolved through MimeTypeMap, partly from CommonMimeTypes constants and
        /// partly from literal extensions for macro-enabled and template Office formats. Two
        /// extensions that map to the same type would give a duplicate entry.
        /// </summary>
        private static readonly IReadOnlyList<string> MimeTypes = new[]
        {
            MimeTypeMap.GetMimeType(CommonMimeTypes.DocMime),
            MimeTypeMap.GetMimeType(CommonMimeTypes.DocxMime),
            MimeTypeMap.GetMimeType(CommonMimeTypes.Csv),
            MimeTypeMap.GetMimeType(CommonMimeTypes.Odp),
            MimeTypeMap.GetMimeType(CommonMimeTypes.Ods),
            MimeTypeMap.GetMimeType(CommonMimeTypes.Odt),
            MimeTypeMap.GetMimeType(CommonMimeTypes.Pdf),
            MimeTypeMap.GetMimeType(CommonMimeTypes.PptMime),
            MimeTypeMap.GetMimeType(CommonMimeTypes.PptxMime),
            MimeTypeMap.GetMimeType(CommonMimeTypes.XlsMime),
            MimeTypeMap.GetMimeType(CommonMimeTypes.XlsxMime),
            MimeTypeMap.GetMimeType(CommonMimeTypes.ExcelSpreadsheetMime),
            MimeTypeMap.GetMimeType(CommonMimeTypes.RtfMime),
            MimeTypeMap.GetMimeType(CommonMimeTypes.RtfMime2),
            MimeTypeMap.GetMimeType(".ppsx"),
            MimeTypeMap.GetMimeType(".ppsm"),
            MimeTypeMap.GetMimeType(".potx"),
            MimeTypeMap.GetMimeType(".potm"),
            MimeTypeMap.GetMimeType(".pptm"),
            MimeTypeMap.GetMimeType(".xlsb"),
            MimeTypeMap.GetMimeType(".xltx"),
            MimeTypeMap.GetMimeType(".xltm"),
            MimeTypeMap.GetMimeType(".dotx"),
            MimeTypeMap.GetMimeType(".dotm"),
        };

        private readonly ITextParser _textParser;

        public DocumentTextExtractor(ITextParser textParser)
        {
            _textParser = textParser;
        }

        public IEnumerable<string> SupportedMimeTypes => MimeTypes;

        public string ParseFileContents(Stream stream, string mimeType)
        {
            // Only the stream is checked; mimeType reaches the parser as given, even when it is
            // null.
            Contract.RequireNotNull(stream, nameof(stream));

            return _textParser.ParseFileContents(stream, mimeType);
        }
    }
}
