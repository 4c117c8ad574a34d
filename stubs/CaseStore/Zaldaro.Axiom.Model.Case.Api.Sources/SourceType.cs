// Stand-in for Zaldaro.Axiom.Model.Case.Api.Sources.SourceType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.Sources
{
    public class SourceType { }
}
