/*
 * Extracts text from a zip archive by opening it as a file system, picking an extractor for each
 * entry from its extension and joining the outputs. A temporary directory is created for each call
 * and disposed, together with the zip file system, when the call returns.
 */
using System.Collections.Generic;
using System.IO;
using DiscUtils;
using DiscUtils.Zip;
using Zaldaro.Contracts;
using Zaldaro.Manager;
using Zaldaro.Utilities.Disk;
using Zaldaro.Utilities.Helpers;
using MimeTypes;

namespace Zaldaro.Engine.Common.Search.TextExtraction
{
    public class ZipFileTextExtractor : ITextExtractor
    {
        private readonly ITextExtractorProvider _textExtractorProvider;
        private readonly ITempFileManager _tempFileManager;
        private readonly IZipFileSystemFactory _zipFileSystemFactory;

        public IEnumerable<string> SupportedMimeTypes { get; } =
            new[]
            {
                MimeTypeMap.GetMimeType(CarverMimeTypes.ZipMime)
            };

        public ZipFileTextExtractor
        (
            ITextExtractorProvider textExtractorProvider,
            ITempFileManager tempFolderManager,
            IZipFileSystemFactory zipFsFactory
        )
        {
            _textExtractorProvider = textExtractorProvider;
            _tempFileManager = tempFolderManager;
            _zipFileSystemFactory = zipFsFactory;
        }

        public string ParseFileContents(Stream stream, string mimeType)
        {
            Contract.RequireNotNull(stream, nameof(stream));
            using (ITempDirectory tempDirectory = _tempFileManager.CreateDirectory())
            {
                string zipTempPath = tempDirectory.DirectoryPath;

                // The zip file system reads the caller's stream through this delegate and is given
                // the temporary directory path alongside it.
                using (var zip = _zipFileSystemFactory.Create(() => stream, zipTempPath, false))
                {
                    var contents = new System.Text.StringBuilder();
                    foreach (string item in zip.GetFiles(string.Empty))
                    {
                        // The MIME type comes from the extension alone, so an entry named
                        // report.pdf is parsed as a PDF whatever its bytes are. Entries without a
                        // matching extractor are skipped.
                        string mime = MimeTypeMap.GetMimeType(PathHelper.GetExtension(item));
                        ITextExtractor contentExtractor = _textExtractorProvider.GetTextExtractor(mime);
                        if (contentExtractor != null)
                        {
                            using (SparseStream itemStream = zip.GetFileContentProvider(item).GetStream())
                            {
                                // Outputs are joined with no separator, and a null result adds
                                // nothing.
                                contents.Append(contentExtractor.ParseFileContents(itemStream, mime));
                            }
                        }
                    }

                    // An archive with no handled entries yields an empty string.
                    return contents.ToString();
                }
            }
        }
    }
}
