// Stand-in for Zaldaro.Axiom.Model.Case.Api.Sources.ISourceAttributeType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.Sources
{
    public interface ISourceAttributeType { }

    public interface ISourceAttributeType<T> : ISourceAttributeType { }
}
