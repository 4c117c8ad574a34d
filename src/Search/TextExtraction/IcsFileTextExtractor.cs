using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using MimeTypes;

namespace Zaldaro.Engine.Common.Search.TextExtraction
{

    /// <summary>
    /// This class provides Zaldaro Axiom's indexing mechanism with a way to index the text content of .ICS files, 
    /// Calendar file artifacts created by Microsoft Outlook
    /// </summary>
    /// 
    /// 
    /// ICS files are just text files, presented in a unique format. 
    /// Example file: 
    /// 
    /// BEGIN:VCALENDAR
    /// METHOD:PUBLISH
    /// PRODID:Microsoft Exchange Server 2010
    /// VERSION:2.0
    /// X-CALSTART:20130401T153000Z
    /// BEGIN:VEVENT
    /// DTSTART:20130401T153000Z
    /// SUMMARY:"Test entry""
    /// The key value is correlated to the attributed being described.
    /// UID:040000008200E00074C5B7101A82E00800000000F879BB8687B7CD01000000000000001000000069F92F
    /// DTSTART:20130501T153000Z
    /// DTEND:20130501T163000Z
    /// SUMMARY:"Test on 5/1, requires an override.
    /// The key value is correlated to the attributed being described.
    /// UID:040000008200E00074C5B7101A82E00800000000F879BB8687B7CD01000000000000001000000069F932
    /// DTSTART:20130502T153000Z
    /// DTEND:20130502T163000Z
    /// SUMMARY:"Name Change"
    /// The key value is correlated to the attributed being described.
    /// UID:040000008200E00074C5B7101A82E00800000000F879BB8687B7CD0100000000000000100000006B4103
    class IcsFileTextExtractor : ITextExtractor
    {
        /// <summary>
        /// Matches only the MIME type that the map gives for the .ics extension.
        /// </summary>
        public IEnumerable<string> SupportedMimeTypes { get; } =
            new[]
            {
                MimeTypeMap.GetMimeType(".ics"),
            };

        /// <summary>
        /// Converting an Ics file into a string heavily depends on the source file having a line length
        /// of exactly 75 characters, per the standard. These events should be concantenated together with nothing
        /// but whitespace in between. In the event that whitespace exists, that means that split events begin immediately
        /// after it, and no additional characters should be inserted.
        /// 
        /// Another note: Because we cannot encode unique characters, any characters outside of the english set may come up
        /// as an error similar to '=E2=80'. Right now, we see a good spread on Exchange artifacts that utilize that scheme.
        /// </summary>
        /// <param name="stream">The source being read</param>
        /// <returns>The Ics textual content</returns>
        public string ParseFileContents(Stream stream, string mimeType)
        {
            Contract.RequireNotNull(stream, nameof(stream));

            using (var sr = new StreamReader(stream, Encoding.UTF8))
            {
                return ReadFileLines(sr);
            }

        }

        /// <summary>
        /// Puts each property value on its own line and drops the property names. A line that
        /// starts with whitespace is a folded continuation, so it is trimmed and joined to the line
        /// before it with no separator.
        /// </summary>
        private string ReadFileLines(StreamReader reader)
        {
            StringBuilder text = new StringBuilder();
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                // Blank lines are skipped and do not end a folded value.
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }
                else if (char.IsWhiteSpace(line, 0))
                {
                    text.Append(line.Trim());
                }
                else
                {
                    // since 75 is the standard max line length, any text following
                    // a 75 character field name must be concatenated. 
                    // If any lines are not exactly 75 characters, 
                    // you could lose important details from your index.
                    line = GetFieldName(line, reader);
                    // A line with no colon, even after joining the lines that follow, adds nothing
                    // to the output.
                    if (line.Contains(":"))
                    {
                        text.AppendLine();
                        // Only the text after the first colon is kept. For "SUMMARY:Lunch" the
                        // output is "Lunch"; a value with its own colons keeps them.
                        text.Append(line.Substring((line.IndexOf(":")) + 1).Trim());
                    }
                }

            }

            return text.ToString();
        }

        /// <summary>
        /// Keeps joining following lines until the joined text contains a colon or the stream ends.
        /// A line that has a colon on its own is returned as-is.
        /// </summary>
        private string GetFieldName(string line, StreamReader reader)
        {
            StringBuilder fieldName = new StringBuilder(line);

            string subsequentLine = line;

            // This really shouldn't be needed, but it covers the possibility of having a file that is malformed due to incorrect planning on the vender's side.
            while ((!subsequentLine.Contains(":")) && (!(reader.EndOfStream)))
            {
                // We're only concerned with text data, so anything beyond the fieldName is going to get trimmed. (75 since that is the standard, so lines can't exceed 75.)
                subsequentLine = reader.ReadLine().TrimEnd();
                // Later lines are trimmed only at the end before joining, and empty ones are
                // skipped.
                if (!string.IsNullOrEmpty(subsequentLine))
                    fieldName.Append(subsequentLine);
            }
            return fieldName.ToString();
        }
    }
}
