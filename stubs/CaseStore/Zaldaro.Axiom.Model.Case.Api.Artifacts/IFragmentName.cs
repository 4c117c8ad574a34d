// Stand-in for Zaldaro.Axiom.Model.Case.Api.Artifacts.IFragmentName, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.Artifacts
{
    public interface IFragmentName { }
}
