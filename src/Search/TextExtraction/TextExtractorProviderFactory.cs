/*
 * Builds a text extractor provider that covers documents, HTML, plain text, ICS calendar files and
 * zip archives.
 */
using System.Collections.Generic;
using DiscUtils.Zip;
using Zaldaro.Manager;
using Zaldaro.Utilities.Disk;

namespace Zaldaro.Engine.Common.Search.TextExtraction
{
    public class TextExtractorProviderFactory : ITextExtractorProviderFactory
    {
        private readonly ITempFileManager _tempFileManager;

        public TextExtractorProviderFactory(ITempFileManager tempFileManager)
        {
            _tempFileManager = tempFileManager;
        }

        public ITextExtractorProvider Create()
        {
            var extractors = new List<ITextExtractor>
            {
                new DocumentTextExtractor(new DtSearchTextParser(_tempFileManager)),
                EncodingTextExtractor.Html,
                EncodingTextExtractor.PlainText,
                new IcsFileTextExtractor()
            };
            // The zip extractor gets its own provider, built before the zip extractor is appended,
            // for resolving extractors of its entries. The returned provider is built after the
            // append, so it covers zip as well.
            var zipFileTextExtractor = new ZipFileTextExtractor(new TextExtractorProvider(extractors), _tempFileManager, new ZipFileSystemFactory());

            extractors.Add(zipFileTextExtractor);

            return new TextExtractorProvider(extractors);
        }
    }
}
