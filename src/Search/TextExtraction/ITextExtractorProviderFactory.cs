/*
 * Declares a parameterless factory that produces an ITextExtractorProvider.
 */
using Zaldaro.Manager;

namespace Zaldaro.Engine.Common.Search.TextExtraction
{
    public interface ITextExtractorProviderFactory
    {
        ITextExtractorProvider Create();
    }
}
