// Stand-in for Zaldaro.Utilities.Monads.Optional, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Monads
{
    public static class Optional { }
}
