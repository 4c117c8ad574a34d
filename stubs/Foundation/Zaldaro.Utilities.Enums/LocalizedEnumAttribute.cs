// Stand-in for Zaldaro.Utilities.Enums.LocalizedEnumAttribute, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Enums
{
    public class LocalizedEnumAttribute : Attribute { }
}
