// Stand-in for Zaldaro.Application.Search.Locations.IosBackupLocationInfo, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Search.Locations
{
    public class IosBackupLocationInfo { }
}
