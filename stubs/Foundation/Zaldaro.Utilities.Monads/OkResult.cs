// Stand-in for Zaldaro.Utilities.Monads.OkResult, from an assembly that cannot be had here.
// What Result.Ok returns: a success that converts to Result<T, E> or Result<E>.
using System;

namespace Zaldaro.Utilities.Monads
{
    /// <summary>A success carrying a value; converts to any Result&lt;T, E&gt;.</summary>
    public sealed class OkResult<T>
    {
        public OkResult(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }

    /// <summary>A success with no value; converts to any Result&lt;E&gt;.</summary>
    public sealed class OkResult
    {
        public static readonly OkResult Instance = new OkResult();

        private OkResult()
        {
        }
    }
}
