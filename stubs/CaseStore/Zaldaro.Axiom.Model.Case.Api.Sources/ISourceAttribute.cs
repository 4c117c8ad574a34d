// Stand-in for Zaldaro.Axiom.Model.Case.Api.Sources.ISourceAttribute, from an assembly that cannot be had here.
// A named value attached to a source: as stored in the case (SourceId, Name, Value) and as a file
// system gives it for an entry (Type, and a typed Value in ISourceAttribute<T>).
using Zaldaro.Axiom.Model.Case.Api.TypeId.Types;

namespace Zaldaro.Axiom.Model.Case.Api.Sources
{
    public interface ISourceAttribute
    {
        /// <summary>The source it belongs to; SourceTypeId.Empty for an attribute not yet stored.</summary>
        SourceTypeId SourceId { get; }

        ISourceAttributeType Type { get; }

        /// <summary>The type's name.</summary>
        string Name { get; }

        /// <summary>The value as text.</summary>
        string Value { get; }
    }

    public interface ISourceAttribute<T> : ISourceAttribute
    {
        new T Value { get; }
    }
}
