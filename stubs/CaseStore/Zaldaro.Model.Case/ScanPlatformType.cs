// Stand-in for Zaldaro.Model.Case.ScanPlatformType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case
{
    public class ScanPlatformType { }
}
