// Stand-in for Zaldaro.Axiom.Model.Case.Api.Hits.IScanArtifactHit, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.Hits
{
    public interface IScanArtifactHit { }
}
