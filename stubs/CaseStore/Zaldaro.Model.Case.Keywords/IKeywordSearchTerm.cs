// Stand-in for Zaldaro.Model.Case.Keywords.IKeywordSearchTerm, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Keywords
{
    public interface IKeywordSearchTerm { }
}
