/*
 * Declares a mapping from a legacy SourceType value to another SourceType.
 */
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Engine.Common.Search.Sources
{
    public interface ISourceTypeHelper
    {
        SourceType ConvertSourceType(SourceType legacySourceType);
    }
}
