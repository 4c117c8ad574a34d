// Stand-in for Zaldaro.Axiom.Model.Case.Api.Scan.IScan, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.Scan
{
    public interface IScan { }
}
