// Stand-in for Zaldaro.Axiom.Common.Keywords.KeywordSearchType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Keywords
{
    /// <summary>How keywords are searched: not at all, during the scan, or through an index built by it.</summary>
    public enum KeywordSearchType
    {
        None,
        Search,
        Index
    }
}
