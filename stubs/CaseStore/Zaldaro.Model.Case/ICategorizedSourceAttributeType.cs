// Stand-in for Zaldaro.Model.Case.ICategorizedSourceAttributeType, from an assembly that cannot be had here.
// A source attribute to write: its type, category and value (a string, or bytes for an extended attribute).
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Model.Case
{
    public interface ICategorizedSourceAttributeType
    {
        SourceAttributeType Type { get; }

        SourceAttributeCategories Category { get; }

        object Value { get; }
    }
}
