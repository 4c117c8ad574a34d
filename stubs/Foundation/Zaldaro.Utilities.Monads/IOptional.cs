// Stand-in for Zaldaro.Utilities.Monads.IOptional, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Monads
{
    public interface IOptional<T> { }
}
