// Stand-in for Zaldaro.Model.Case.ScanProcessingDetails, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case
{
    public enum ScanProcessingDetails { }
}
