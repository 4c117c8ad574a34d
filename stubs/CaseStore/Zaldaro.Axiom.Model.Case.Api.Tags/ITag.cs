// Stand-in for Zaldaro.Axiom.Model.Case.Api.Tags.ITag, from an assembly that cannot be had here.
// A tag of the case.
using System;
using System.Drawing;

namespace Zaldaro.Axiom.Model.Case.Api.Tags
{
    public interface ITag
    {
        Guid TagId { get; }

        string Name { get; }

        string Description { get; }

        Color Color { get; }

        TagType TagType { get; }
    }
}
