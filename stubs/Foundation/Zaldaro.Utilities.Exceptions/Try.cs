// Stand-in for Zaldaro.Utilities.Exceptions.Try, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Exceptions
{
    public static class Try { }
}
