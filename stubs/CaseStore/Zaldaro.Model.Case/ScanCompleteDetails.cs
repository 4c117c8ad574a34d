// Stand-in for Zaldaro.Model.Case.ScanCompleteDetails, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case
{
    public class ScanCompleteDetails { }
}
