// Stand-in for MimeTypes.CommonMimeTypes, from an assembly that cannot be had here.
// MIME types of common documents (MimeTypeMap.GetMimeType gives a MIME type back as it is).
namespace MimeTypes
{
    public static class CommonMimeTypes
    {
        public const string PlainText = "text/plain";
        public const string Html = "text/html";
        public const string Csv = "text/csv";
        public const string Pdf = "application/pdf";
        public const string RtfMime = "application/rtf";
        public const string RtfMime2 = "text/rtf";
        public const string DocMime = "application/msword";
        public const string DocxMime = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
        public const string XlsMime = "application/vnd.ms-excel";
        public const string ExcelSpreadsheetMime = "application/x-msexcel";
        public const string XlsxMime = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        public const string PptMime = "application/vnd.ms-powerpoint";
        public const string PptxMime = "application/vnd.openxmlformats-officedocument.presentationml.presentation";
        public const string Odt = "application/vnd.oasis.opendocument.text";
        public const string Ods = "application/vnd.oasis.opendocument.spreadsheet";
        public const string Odp = "application/vnd.oasis.opendocument.presentation";
    }
}
