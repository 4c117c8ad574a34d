// Stand-in for Zaldaro.Application.Search.SearchDefinitions.Searches, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Search.SearchDefinitions
{
    public static class Searches { }
}
