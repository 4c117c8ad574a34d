// Stand-in for DiscUtils.Zip.TextExtractorProvider, from an assembly that cannot be had here.
// Picks, from a list of text extractors, the first that supports a MIME type.
using System;
using System.Collections.Generic;
using System.Linq;
using Zaldaro.Manager;

namespace DiscUtils.Zip
{
    public class TextExtractorProvider : ITextExtractorProvider
    {
        private readonly IReadOnlyList<ITextExtractor> _extractors;

        public TextExtractorProvider(IEnumerable<ITextExtractor> extractors)
        {
            _extractors = (extractors ?? throw new ArgumentNullException(nameof(extractors))).ToList();
        }

        /// <summary>The first extractor whose SupportedMimeTypes holds the type (case-insensitive), or null.</summary>
        public ITextExtractor GetTextExtractor(string mimeType)
        {
            if (string.IsNullOrEmpty(mimeType))
            {
                return null;
            }

            return _extractors.FirstOrDefault(e => SupportedMimeTypesOf(e).Contains(mimeType, StringComparer.OrdinalIgnoreCase));
        }

        private static IEnumerable<string> SupportedMimeTypesOf(ITextExtractor extractor)
        {
            // Read by name: ITextExtractor is declared by another family of stand-ins.
            var property = extractor?.GetType().GetProperty("SupportedMimeTypes");
            return property?.GetValue(extractor) as IEnumerable<string> ?? Enumerable.Empty<string>();
        }
    }
}
