// Stand-in for Zaldaro.Application.Search.Locations.FileSystemNames, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Search.Locations
{
    public static class FileSystemNames { }
}
