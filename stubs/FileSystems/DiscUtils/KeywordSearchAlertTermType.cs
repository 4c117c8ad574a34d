// Stand-in for DiscUtils.KeywordSearchAlertTermType, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public enum KeywordSearchAlertTermType { }
}
