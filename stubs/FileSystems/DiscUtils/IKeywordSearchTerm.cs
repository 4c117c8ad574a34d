// Stand-in for DiscUtils.IKeywordSearchTerm, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IKeywordSearchTerm { }
}
