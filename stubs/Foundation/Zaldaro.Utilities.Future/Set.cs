// Stand-in for Zaldaro.Utilities.Future.Set, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Future
{
    public class Set<T> { }
}
