// Stand-in for Zaldaro.Axiom.Model.Case.Api.Sources.ISourceAttributeType, from an assembly that cannot be had here.
// The type of a source attribute, with the categories that say how it is shown.
using System.Collections.Generic;
using DiscUtils.Sources.Attributes;

namespace Zaldaro.Axiom.Model.Case.Api.Sources
{
    public interface ISourceAttributeType
    {
        IReadOnlyCollection<SourceAttributeCategories> Categories { get; }
    }

    /// <summary>An attribute type whose values are of type T.</summary>
    public interface ISourceAttributeType<T> : ISourceAttributeType { }
}
