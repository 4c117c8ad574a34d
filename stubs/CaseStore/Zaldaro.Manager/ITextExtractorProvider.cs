// Stand-in for Zaldaro.Manager.ITextExtractorProvider, from an assembly that cannot be had here.
namespace Zaldaro.Manager
{
    public interface ITextExtractorProvider
    {
        /// <summary>The extractor for this MIME type, or null.</summary>
        ITextExtractor GetTextExtractor(string mimeType);
    }
}
