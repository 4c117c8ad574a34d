// Stand-in for Zaldaro.Axiom.Model.Case.Api.Sources.ISourceAttribute, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.Sources
{
    public interface ISourceAttribute { }

    public interface ISourceAttribute<T> : ISourceAttribute { }
}
