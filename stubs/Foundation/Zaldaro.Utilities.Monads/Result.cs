// Stand-in for Zaldaro.Utilities.Monads.Result, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Monads
{
    public class Result<T, E> { }

    public class Result<E> { }

    public static class Result { }
}
