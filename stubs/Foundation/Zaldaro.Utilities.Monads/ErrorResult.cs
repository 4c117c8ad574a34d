// Stand-in for Zaldaro.Utilities.Monads.ErrorResult, from an assembly that cannot be had here.
// What Result.Error returns: an error that converts to Result<T, E> or Result<E>.
using System;

namespace Zaldaro.Utilities.Monads
{
    public sealed class ErrorResult<E>
    {
        public ErrorResult(E err)
        {
            Err = err;
        }

        public E Err { get; }
    }
}
