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

            return _extractors.FirstOrDefault(e => e.SupportedMimeTypes.Contains(mimeType, StringComparer.OrdinalIgnoreCase));
        }
    }
}
