/*
 * Declares one operation that tags a given source and returns nothing.
 */
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public interface ISourceTagger
    {
        void TagSource(ISource source);
    }
}
