// Stand-in for Zaldaro.Model.Case.Keywords.EncodingType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Keywords
{
    public class EncodingType { }
}
