// Stand-in for MimeTypes.MimeTypeMap, from an assembly that cannot be had here.
// File extensions to MIME types.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MimeTypes
{
    public static class MimeTypeMap
    {
        public const string DefaultMimeType = "application/octet-stream";

        /// <summary>"type/subtype" of a top-level media type; the subtype may hold dots (vnd.openxmlformats-...).</summary>
        private static readonly Regex MimeTypePattern = new Regex(@"^(application|audio|font|image|message|model|multipart|text|video)/[^/\\\s]+$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        private static readonly Dictionary<string, string> Map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".txt", "text/plain" }, { ".log", "text/plain" }, { ".ini", "text/plain" }, { ".csv", "text/csv" },
            { ".tsv", "text/tab-separated-values" }, { ".htm", "text/html" }, { ".html", "text/html" }, { ".xml", "text/xml" },
            { ".json", "application/json" }, { ".ics", "text/calendar" }, { ".vcf", "text/x-vcard" }, { ".eml", "message/rfc822" },
            { ".rtf", "application/rtf" }, { ".pdf", "application/pdf" },
            { ".doc", "application/msword" }, { ".dot", "application/msword" },
            { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".docm", "application/vnd.ms-word.document.macroEnabled.12" },
            { ".dotx", "application/vnd.openxmlformats-officedocument.wordprocessingml.template" },
            { ".dotm", "application/vnd.ms-word.template.macroEnabled.12" },
            { ".xls", "application/vnd.ms-excel" }, { ".xlt", "application/vnd.ms-excel" },
            { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { ".xlsm", "application/vnd.ms-excel.sheet.macroEnabled.12" },
            { ".xlsb", "application/vnd.ms-excel.sheet.binary.macroEnabled.12" },
            { ".xltx", "application/vnd.openxmlformats-officedocument.spreadsheetml.template" },
            { ".xltm", "application/vnd.ms-excel.template.macroEnabled.12" },
            { ".ppt", "application/vnd.ms-powerpoint" }, { ".pps", "application/vnd.ms-powerpoint" },
            { ".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { ".pptm", "application/vnd.ms-powerpoint.presentation.macroEnabled.12" },
            { ".ppsx", "application/vnd.openxmlformats-officedocument.presentationml.slideshow" },
            { ".ppsm", "application/vnd.ms-powerpoint.slideshow.macroEnabled.12" },
            { ".potx", "application/vnd.openxmlformats-officedocument.presentationml.template" },
            { ".potm", "application/vnd.ms-powerpoint.template.macroEnabled.12" },
            { ".odt", "application/vnd.oasis.opendocument.text" }, { ".ods", "application/vnd.oasis.opendocument.spreadsheet" },
            { ".odp", "application/vnd.oasis.opendocument.presentation" },
            { ".zip", "application/zip" }, { ".gz", "application/gzip" }, { ".7z", "application/x-7z-compressed" },
            { ".rar", "application/x-rar-compressed" }, { ".tar", "application/x-tar" },
            { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".png", "image/png" }, { ".gif", "image/gif" },
            { ".bmp", "image/bmp" }, { ".tif", "image/tiff" }, { ".tiff", "image/tiff" }, { ".heic", "image/heic" },
            { ".webp", "image/webp" }, { ".ico", "image/x-icon" },
            { ".mp3", "audio/mpeg" }, { ".wav", "audio/wav" }, { ".m4a", "audio/mp4" },
            { ".mp4", "video/mp4" }, { ".mov", "video/quicktime" }, { ".avi", "video/x-msvideo" },
            { ".exe", "application/x-msdownload" }, { ".dll", "application/x-msdownload" },
            { ".sqlite", "application/x-sqlite3" }, { ".db", "application/x-sqlite3" }, { ".plist", "application/x-plist" },
        };

        /// <summary>
        /// The MIME type of an extension (".docx" or "docx") or of a file name; a value that already is a MIME type
        /// ("type/subtype") is given back as it is; DefaultMimeType when unknown.
        /// </summary>
        public static string GetMimeType(string extensionOrName)
        {
            if (string.IsNullOrWhiteSpace(extensionOrName))
            {
                return DefaultMimeType;
            }

            var value = extensionOrName.Trim();
            if (MimeTypePattern.IsMatch(value))
            {
                return value.ToLowerInvariant();
            }

            var dot = value.LastIndexOf('.');
            var extension = dot >= 0 ? value.Substring(dot) : "." + value;
            return Map.TryGetValue(extension, out var mime) ? mime : DefaultMimeType;
        }
    }
}
