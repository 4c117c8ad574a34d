// Stand-in for Zaldaro.Utilities.Enums.LocalizedEnum, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Enums
{
    public class LocalizedEnum { }
}
