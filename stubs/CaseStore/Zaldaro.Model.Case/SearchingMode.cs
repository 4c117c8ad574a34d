// Stand-in for Zaldaro.Model.Case.SearchingMode, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case
{
    public class SearchingMode { }
}
