// Stand-in for Zaldaro.Application.Search.SearchDefinitions.MapDriveSettings, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Search.SearchDefinitions
{
    public class MapDriveSettings { }
}
