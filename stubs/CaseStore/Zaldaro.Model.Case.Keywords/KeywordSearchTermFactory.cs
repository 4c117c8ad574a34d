// Stand-in for Zaldaro.Model.Case.Keywords.KeywordSearchTermFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Keywords
{
    public class KeywordSearchTermFactory { }
}
