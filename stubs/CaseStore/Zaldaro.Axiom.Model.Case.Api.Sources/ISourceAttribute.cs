// Stand-in for Zaldaro.Axiom.Model.Case.Api.Sources.ISourceAttribute, from an assembly that cannot be had here.
// A named value attached to a source.
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Axiom.Model.Case.Api.Sources
{
    public interface ISourceAttribute
    {
        SourceTypeId SourceId { get; }

        string Name { get; }

        string Value { get; }
    }

    public interface ISourceAttribute<T> : ISourceAttribute { }
}
