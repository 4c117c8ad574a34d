// Stand-in for dtSearch.Engine.FileConverter, from an assembly that cannot be had here.
// Converts a document to plain text as far as a plain reader can: the text of ODF and OOXML zips, RTF, PDF text
// runs (plain or Flate-compressed content streams), text files (CSV, HTML as it is), and the runs of printable
// characters of other binary documents (OLE .doc/.xls/.ppt).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using DiscUtils.Zip;

namespace dtSearch.Engine
{
    public class FileConverter
    {
        private const int MinimumRunLength = 4;

        private static readonly Encoding Windows1252 = GetWindows1252();

        public Stream InputStream { get; set; }

        public string InputFile { get; set; }

        /// <summary>
        /// This stub reads neither OutputFormat nor ExtractionOptions and always gives plain text.
        /// In dtSearch, OutputFormat chooses the form of the output, such as HTML, RTF or plain
        /// text.
        /// </summary>
        public OutputFormat OutputFormat { get; set; }

        public ExtractionOptions ExtractionOptions { get; set; }

        public bool OutputToString { get; set; }

        /// <summary>The text of the last Execute, when OutputToString is set.</summary>
        public string OutputString { get; private set; }

        public JobErrorInfo Errors { get; } = new JobErrorInfo();

        /// <summary>Converts the input; throws (after recording the error in Errors) when it cannot be read.</summary>
        public void Execute()
        {
            Errors.Clear();
            OutputString = null;
            byte[] data;
            try
            {
                data = ReadInput();
            }
            catch (Exception ex)
            {
                Errors.Add("Unable to read the input: " + ex.Message);
                throw;
            }

            string text;
            try
            {
                text = Convert(data);
            }
            catch (Exception ex)
            {
                Errors.Add("Unable to convert the document: " + ex.Message);
                throw new InvalidDataException("Unable to convert the document.", ex);
            }

            if (OutputToString)
            {
                OutputString = text;
            }
        }

        private static Encoding GetWindows1252()
        {
            try
            {
                return Encoding.GetEncoding(1252);
            }
            catch (Exception)
            {
                return Encoding.GetEncoding(28591);
            }
        }

        private byte[] ReadInput()
        {
            if (InputStream != null)
            {
                using (var ms = new MemoryStream())
                {
                    InputStream.CopyTo(ms);
                    return ms.ToArray();
                }
            }

            if (!string.IsNullOrEmpty(InputFile))
            {
                return File.ReadAllBytes(InputFile);
            }

            throw new InvalidOperationException("No input stream or file was given.");
        }

        private static string Convert(byte[] data)
        {
            if (StartsWith(data, 0x50, 0x4B, 0x03, 0x04))
            {
                return FromZipDocument(data);
            }

            if (StartsWith(data, (byte)'{', (byte)'\\', (byte)'r', (byte)'t', (byte)'f'))
            {
                return FromRtf(Windows1252.GetString(data));
            }

            if (StartsWith(data, (byte)'%', (byte)'P', (byte)'D', (byte)'F'))
            {
                return FromPdf(data);
            }

            if (LooksLikeText(data))
            {
                return DecodeText(data);
            }

            return PrintableRuns(data);
        }

        private static bool StartsWith(byte[] data, params byte[] prefix)
        {
            if (data.Length < prefix.Length)
            {
                return false;
            }

            for (int i = 0; i < prefix.Length; i++)
            {
                if (data[i] != prefix[i])
                {
                    return false;
                }
            }

            return true;
        }

        private static bool LooksLikeText(byte[] data)
        {
            if (StartsWith(data, 0xEF, 0xBB, 0xBF) || StartsWith(data, 0xFF, 0xFE) || StartsWith(data, 0xFE, 0xFF))
            {
                return true;
            }

            int length = Math.Min(data.Length, 8192);
            int control = 0;
            for (int i = 0; i < length; i++)
            {
                byte b = data[i];
                if (b == 0)
                {
                    return false;
                }

                if (b < 0x20 && b != (byte)'\r' && b != (byte)'\n' && b != (byte)'\t' && b != 0x0C)
                {
                    control++;
                }
            }

            return length == 0 || control * 20 < length;
        }

        private static string DecodeText(byte[] data)
        {
            using (var reader = new StreamReader(new MemoryStream(data), new UTF8Encoding(false), true))
            {
                return reader.ReadToEnd();
            }
        }

        // ---- ODF and OOXML ----

        private static string FromZipDocument(byte[] data)
        {
            using (var archive = new ZipArchiveReader(new MemoryStream(data), true))
            {
                var names = archive.Entries.Select(e => e.FullName).ToList();
                IEnumerable<string> parts;
                if (names.Contains("content.xml"))
                {
                    parts = new[] { "content.xml" };
                }
                else if (names.Contains("word/document.xml"))
                {
                    parts = new[] { "word/document.xml" }
                        .Concat(names.Where(n => n.StartsWith("word/header", StringComparison.Ordinal) || n.StartsWith("word/footer", StringComparison.Ordinal)))
                        .Concat(names.Where(n => n == "word/footnotes.xml" || n == "word/endnotes.xml"));
                }
                else if (names.Any(n => n.StartsWith("ppt/slides/slide", StringComparison.Ordinal)))
                {
                    parts = names.Where(n => n.StartsWith("ppt/slides/slide", StringComparison.Ordinal) && n.EndsWith(".xml", StringComparison.Ordinal))
                        .OrderBy(SlideNumber);
                }
                else if (names.Any(n => n.StartsWith("xl/", StringComparison.Ordinal)))
                {
                    parts = names.Where(n => n == "xl/sharedStrings.xml")
                        .Concat(names.Where(n => n.StartsWith("xl/worksheets/sheet", StringComparison.Ordinal) && n.EndsWith(".xml", StringComparison.Ordinal)));
                }
                else
                {
                    // A zip that is no office document: the text files in it.
                    var sb = new StringBuilder();
                    foreach (var entry in archive.Entries.Where(e => e.Length > 0 && !e.IsDirectory && !e.IsEncrypted))
                    {
                        var bytes = ReadEntry(archive, entry);
                        if (LooksLikeText(bytes))
                        {
                            sb.AppendLine(DecodeText(bytes));
                        }
                    }

                    return sb.ToString();
                }

                var text = new StringBuilder();
                foreach (var name in parts)
                {
                    var entry = archive.Entries.FirstOrDefault(e => e.FullName == name);
                    if (entry != null)
                    {
                        text.Append(XmlToText(ReadEntry(archive, entry)));
                        text.AppendLine();
                    }
                }

                return text.ToString();
            }
        }

        private static int SlideNumber(string name)
        {
            var digits = new string(name.Where(char.IsDigit).ToArray());
            return int.TryParse(digits, out var n) ? n : int.MaxValue;
        }

        private static byte[] ReadEntry(ZipArchiveReader archive, ZipArchiveReaderEntry entry)
        {
            using (var s = archive.Open(entry))
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>The text nodes of an office XML part, with line breaks after paragraphs, rows and cells.</summary>
        private static string XmlToText(byte[] xml)
        {
            var sb = new StringBuilder();
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (var reader = XmlReader.Create(new MemoryStream(xml), settings))
            {
                // In a worksheet, a value <v> of a shared-string cell (t="s") is an index, not text.
                bool skipValue = false;
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "c":
                                    skipValue = reader.GetAttribute("t") == "s";
                                    break;
                                case "tab":
                                    sb.Append('\t');
                                    break;
                                case "br":
                                case "line-break":
                                    sb.AppendLine();
                                    break;
                                case "s":
                                    if (reader.NamespaceURI.Contains("opendocument"))
                                    {
                                        sb.Append(' ');
                                    }

                                    break;
                            }

                            if (reader.LocalName == "v" && skipValue && !reader.IsEmptyElement)
                            {
                                reader.Skip();
                                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "c")
                                {
                                    sb.Append('\t');
                                }
                            }

                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                        case XmlNodeType.SignificantWhitespace:
                            sb.Append(reader.Value);
                            break;
                        case XmlNodeType.EndElement:
                            switch (reader.LocalName)
                            {
                                case "p":
                                case "h":
                                case "si":
                                case "row":
                                case "tr":
                                case "table-row":
                                    sb.AppendLine();
                                    break;
                                case "c":
                                case "tc":
                                case "table-cell":
                                    sb.Append('\t');
                                    break;
                            }

                            break;
                    }
                }
            }

            return sb.ToString();
        }

        // ---- RTF ----

        private static readonly HashSet<string> SkippedDestinations = new HashSet<string>(StringComparer.Ordinal)
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "object", "header", "footer", "listtable",
            "listoverridetable", "rsidtbl", "generator", "themedata", "colorschememapping", "latentstyles", "datastore",
            "xmlnstbl", "revtbl", "filetbl",
        };

        private static string FromRtf(string rtf)
        {
            var sb = new StringBuilder();
            var skipStack = new Stack<bool>();
            bool skipping = false;
            int ucSkip = 1;
            int i = 0;
            while (i < rtf.Length)
            {
                char c = rtf[i];
                if (c == '{')
                {
                    skipStack.Push(skipping);
                    i++;
                    if (i + 1 < rtf.Length && rtf[i] == '\\' && rtf[i + 1] == '*')
                    {
                        skipping = true;
                        i += 2;
                    }

                    continue;
                }

                if (c == '}')
                {
                    skipping = skipStack.Count > 0 && skipStack.Pop();
                    i++;
                    continue;
                }

                if (c == '\\')
                {
                    i++;
                    if (i >= rtf.Length)
                    {
                        break;
                    }

                    char n = rtf[i];
                    if (n == '\\' || n == '{' || n == '}')
                    {
                        if (!skipping)
                        {
                            sb.Append(n);
                        }

                        i++;
                        continue;
                    }

                    if (n == '\'')
                    {
                        if (i + 2 < rtf.Length && !skipping)
                        {
                            var hex = rtf.Substring(i + 1, 2);
                            if (int.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out var code))
                            {
                                sb.Append(Windows1252.GetString(new[] { (byte)code }));
                            }
                        }

                        i += 3;
                        continue;
                    }

                    if (!char.IsLetter(n))
                    {
                        if (!skipping && n == '~')
                        {
                            sb.Append(' ');
                        }
                        else if (!skipping && (n == '\n' || n == '\r'))
                        {
                            sb.AppendLine();
                        }

                        i++;
                        continue;
                    }

                    int start = i;
                    while (i < rtf.Length && char.IsLetter(rtf[i]))
                    {
                        i++;
                    }

                    string word = rtf.Substring(start, i - start);
                    int paramStart = i;
                    if (i < rtf.Length && (rtf[i] == '-' || char.IsDigit(rtf[i])))
                    {
                        i++;
                        while (i < rtf.Length && char.IsDigit(rtf[i]))
                        {
                            i++;
                        }
                    }

                    string param = rtf.Substring(paramStart, i - paramStart);
                    if (i < rtf.Length && rtf[i] == ' ')
                    {
                        i++;
                    }

                    if (SkippedDestinations.Contains(word))
                    {
                        skipping = true;
                        continue;
                    }

                    if (skipping)
                    {
                        continue;
                    }

                    switch (word)
                    {
                        case "par":
                        case "line":
                        case "row":
                        case "sect":
                        case "page":
                            sb.AppendLine();
                            break;
                        case "tab":
                        case "cell":
                            sb.Append('\t');
                            break;
                        case "uc":
                            int.TryParse(param, out ucSkip);
                            break;
                        case "u":
                            if (int.TryParse(param, out var u))
                            {
                                sb.Append((char)(u < 0 ? u + 65536 : u));
                                i = SkipFallback(rtf, i, ucSkip);
                            }

                            break;
                        case "emdash":
                            sb.Append('\u2014');
                            break;
                        case "endash":
                            sb.Append('\u2013');
                            break;
                        case "bullet":
                            sb.Append('\u2022');
                            break;
                        case "lquote":
                        case "rquote":
                            sb.Append('\'');
                            break;
                        case "ldblquote":
                        case "rdblquote":
                            sb.Append('"');
                            break;
                    }

                    continue;
                }

                if (c == '\r' || c == '\n')
                {
                    i++;
                    continue;
                }

                if (!skipping)
                {
                    sb.Append(c);
                }

                i++;
            }

            return sb.ToString();
        }

        private static int SkipFallback(string rtf, int i, int count)
        {
            for (int k = 0; k < count && i < rtf.Length; k++)
            {
                if (rtf[i] == '\\' && i + 1 < rtf.Length && rtf[i + 1] == '\'')
                {
                    i += 4;
                }
                else if (rtf[i] == '{' || rtf[i] == '}' || rtf[i] == '\\')
                {
                    break;
                }
                else
                {
                    i++;
                }
            }

            return i;
        }

        // ---- PDF ----

        private static string FromPdf(byte[] data)
        {
            var latin = Encoding.GetEncoding(28591);
            var raw = latin.GetString(data);
            var sb = new StringBuilder();
            int pos = 0;
            while (true)
            {
                int s = raw.IndexOf("stream", pos, StringComparison.Ordinal);
                if (s < 0)
                {
                    break;
                }

                if (s >= 3 && raw.Substring(s - 3, 3) == "end")
                {
                    pos = s + 6;
                    continue;
                }

                int dataStart = s + 6;
                if (dataStart < raw.Length && raw[dataStart] == '\r')
                {
                    dataStart++;
                }

                if (dataStart < raw.Length && raw[dataStart] == '\n')
                {
                    dataStart++;
                }

                int e = raw.IndexOf("endstream", dataStart, StringComparison.Ordinal);
                if (e < 0)
                {
                    break;
                }

                int dictStart = raw.LastIndexOf("<<", s, StringComparison.Ordinal);
                string dict = dictStart >= 0 ? raw.Substring(dictStart, s - dictStart) : string.Empty;
                var bytes = new byte[e - dataStart];
                Array.Copy(data, dataStart, bytes, 0, bytes.Length);
                string content = null;
                if (dict.Contains("/FlateDecode"))
                {
                    content = Inflate(bytes, latin);
                }
                else if (!dict.Contains("/Filter"))
                {
                    content = latin.GetString(bytes);
                }

                if (content != null && !dict.Contains("/Subtype/Image") && !dict.Contains("/Subtype /Image"))
                {
                    AppendPdfTextRuns(content, sb);
                }

                pos = e + 9;
            }

            return sb.ToString();
        }

        private static string Inflate(byte[] bytes, Encoding latin)
        {
            if (bytes.Length < 2)
            {
                return null;
            }

            try
            {
                using (var input = new MemoryStream(bytes, 2, bytes.Length - 2))
                using (var deflate = new DeflateStream(input, CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    deflate.CopyTo(output);
                    return latin.GetString(output.ToArray());
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        /// <summary>The strings shown by Tj, TJ, ' and " between BT and ET.</summary>
        private static void AppendPdfTextRuns(string content, StringBuilder sb)
        {
            int bt = content.IndexOf("BT", StringComparison.Ordinal);
            if (bt < 0)
            {
                return;
            }

            bool inText = false;
            int i = 0;
            var line = new StringBuilder();
            while (i < content.Length)
            {
                char c = content[i];
                if (!inText)
                {
                    if (c == 'B' && i + 1 < content.Length && content[i + 1] == 'T' && IsDelimited(content, i, 2))
                    {
                        inText = true;
                        i += 2;
                        continue;
                    }

                    i++;
                    continue;
                }

                if (c == 'E' && i + 1 < content.Length && content[i + 1] == 'T' && IsDelimited(content, i, 2))
                {
                    inText = false;
                    if (line.Length > 0)
                    {
                        sb.AppendLine(line.ToString());
                        line.Clear();
                    }

                    i += 2;
                    continue;
                }

                if (c == '(')
                {
                    i = ReadPdfString(content, i, line);
                    continue;
                }

                if (c == '<' && i + 1 < content.Length && content[i + 1] != '<')
                {
                    int end = content.IndexOf('>', i);
                    if (end < 0)
                    {
                        break;
                    }

                    line.Append(DecodeHexString(content.Substring(i + 1, end - i - 1)));
                    i = end + 1;
                    continue;
                }

                if ((c == 'T' && i + 1 < content.Length && (content[i + 1] == 'd' || content[i + 1] == 'D' || content[i + 1] == '*'))
                    || c == '\'' || c == '"')
                {
                    if (line.Length > 0)
                    {
                        sb.AppendLine(line.ToString());
                        line.Clear();
                    }
                }

                i++;
            }

            if (line.Length > 0)
            {
                sb.AppendLine(line.ToString());
            }
        }

        private static bool IsDelimited(string s, int start, int length)
        {
            bool before = start == 0 || char.IsWhiteSpace(s[start - 1]);
            bool after = start + length >= s.Length || char.IsWhiteSpace(s[start + length]);
            return before && after;
        }

        private static int ReadPdfString(string content, int i, StringBuilder sb)
        {
            int depth = 0;
            i++;
            while (i < content.Length)
            {
                char c = content[i];
                if (c == '\\' && i + 1 < content.Length)
                {
                    char n = content[i + 1];
                    i += 2;
                    switch (n)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': break;
                        case 't': sb.Append('\t'); break;
                        case 'b':
                        case 'f': break;
                        case '\r':
                        case '\n': break;
                        default:
                            if (n >= '0' && n <= '7')
                            {
                                int value = n - '0';
                                for (int k = 0; k < 2 && i < content.Length && content[i] >= '0' && content[i] <= '7'; k++)
                                {
                                    value = value * 8 + (content[i] - '0');
                                    i++;
                                }

                                sb.Append((char)value);
                            }
                            else
                            {
                                sb.Append(n);
                            }

                            break;
                    }

                    continue;
                }

                if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    if (depth == 0)
                    {
                        return i + 1;
                    }

                    depth--;
                }

                sb.Append(c);
                i++;
            }

            return i;
        }

        private static string DecodeHexString(string hex)
        {
            var digits = new string(hex.Where(Uri.IsHexDigit).ToArray());
            if (digits.Length % 2 == 1)
            {
                digits += "0";
            }

            var bytes = new byte[digits.Length / 2];
            for (int k = 0; k < bytes.Length; k++)
            {
                bytes[k] = System.Convert.ToByte(digits.Substring(k * 2, 2), 16);
            }

            if (bytes.Length >= 2 && bytes[0] == 0xFE && bytes[1] == 0xFF)
            {
                return Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2);
            }

            return Encoding.GetEncoding(28591).GetString(bytes);
        }

        // ---- other binary documents ----

        /// <summary>Runs of printable characters, read both as single bytes and as UTF-16LE, one run a line.</summary>
        private static string PrintableRuns(byte[] data)
        {
            var sb = new StringBuilder();
            var run = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                char c = (char)data[i];
                if (IsPrintable(c))
                {
                    run.Append(c);
                }
                else
                {
                    FlushRun(run, sb);
                }
            }

            FlushRun(run, sb);
            for (int offset = 0; offset < 2; offset++)
            {
                for (int i = offset; i + 1 < data.Length; i += 2)
                {
                    char c = (char)(data[i] | (data[i + 1] << 8));
                    if (IsPrintable(c) && (c > 0x7F || data[i + 1] == 0))
                    {
                        run.Append(c);
                    }
                    else
                    {
                        FlushRun(run, sb);
                    }
                }

                FlushRun(run, sb);
            }

            return sb.ToString();
        }

        private static bool IsPrintable(char c)
        {
            return c == '\t' || (c >= 0x20 && c < 0x7F) || (c >= 0xA0 && !char.IsControl(c) && !char.IsSurrogate(c) && c < 0xFFF0);
        }

        private static void FlushRun(StringBuilder run, StringBuilder sb)
        {
            if (run.Length >= MinimumRunLength)
            {
                sb.AppendLine(run.ToString());
            }

            run.Clear();
        }
    }
}
