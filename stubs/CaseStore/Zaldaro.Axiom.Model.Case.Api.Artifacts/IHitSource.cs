// Stand-in for Zaldaro.Axiom.Model.Case.Api.Artifacts.IHitSource, from an assembly that cannot be had here.
// The sources a hit was found in, each with where in it (free text, for example an offset), or null.
using System.Collections.Generic;
using Zaldaro.Axiom.Model.Case.Api.Sources;

namespace Zaldaro.Axiom.Model.Case.Api.Artifacts
{
    public interface IHitSource : IReadOnlyDictionary<ISource, string>
    {
    }
}
