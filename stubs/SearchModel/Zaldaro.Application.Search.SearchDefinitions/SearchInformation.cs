// Stand-in for Zaldaro.Application.Search.SearchDefinitions.SearchInformation, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Search.SearchDefinitions
{
    public class SearchInformation { }
}
