// Stand-in for Zaldaro.Model.Case.Keywords.KeywordSearchAlertTermType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Keywords
{
    public enum KeywordSearchAlertTermType { }
}
