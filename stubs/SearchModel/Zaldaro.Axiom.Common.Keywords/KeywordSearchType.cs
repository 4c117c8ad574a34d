// Stand-in for Zaldaro.Axiom.Common.Keywords.KeywordSearchType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Axiom.Common.Keywords
{
    public class KeywordSearchType { }
}
