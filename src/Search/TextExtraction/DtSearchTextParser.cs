/*
 * Converts a document stream to plain text with the dtSearch FileConverter, using a temporary
 * directory that is created for each call and disposed when the call ends. A failed conversion is
 * logged together with the converter's own error messages and returns null instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using dtSearch.Engine;
using Zaldaro.Contracts;
using Zaldaro.Logging;
using Zaldaro.Manager;
using Zaldaro.Utilities.Disk;

namespace Zaldaro.Engine.Common.Search.TextExtraction
{
    public class DtSearchTextParser : ITextParser
    {
        private readonly ITempFileManager _tempFileManager;

        public DtSearchTextParser(ITempFileManager tempFileManager)
        {
            Contract.RequireNotNull(tempFileManager, nameof(tempFileManager));
            _tempFileManager = tempFileManager;
        }

        public string ParseFileContents(Stream stream, string mimeType)
        {
            using (var tempFolder = _tempFileManager.CreateDirectory())
            {
                string path = tempFolder.DirectoryPath;

                // The options are saved before the converter runs so that dtSearch puts its
                // temporary files in the per-call directory.
                new dtSearch.Engine.Options
                {
                    FieldFlags = FieldFlags.dtsFldIntVirtual | FieldFlags.dtsFldIntCurrencyAsNumber,
                    TempFileDir = path,
                }.Save();

                // Output is text only, with metadata removed and attachments and subdocuments
                // extracted, and it is returned as a string rather than written to a file.
                var converter = new FileConverter
                {
                    InputStream = stream,
                    OutputFormat = OutputFormat.REMOVE_METADATA | OutputFormat.RECOVER_ATTACHMENTS | OutputFormat.TEXT,
                    ExtractionOptions = new ExtractionOptions { Flags = ExtractionOptionsFlags.REALLY_EXTRACT_SUBDOCS },
                    OutputToString = true,
                };
                try
                {
                    converter.Execute();
                }
                catch (Exception ex)
                {
                    string errors = string.Join("; ", Enumerable.Range(0, converter.Errors.Count).Select(idx => converter.Errors.Message(idx)));
                    Logger.Warn("Could not extract content: " + errors, ex);

                    return null;
                }

                string text = converter.OutputString;
                // Leading and trailing whitespace is trimmed, and a null OutputString stays null.
                return text?.Trim();
            }
        }
    }
}
