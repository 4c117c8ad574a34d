// Stand-in for Zaldaro.Application.Search.Locations.LocationSelectItemType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Search.Locations
{
    public enum LocationSelectItemType { }
}
