// Stand-in for Zaldaro.Axiom.Model.Case.Api.Scan.ScanStatus, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Model.Case.Api.Scan
{
    public enum ScanStatus { }
}
