// Stand-in for Zaldaro.Utilities.Monads.IOptional, from an assembly that cannot be had here.
// A value that may be absent (Some or None).
using System;

namespace Zaldaro.Utilities.Monads
{
    public interface IOptional<T>
    {
        bool HasValue { get; }

        /// <summary>The value; throws when there is none.</summary>
        T Value { get; }

        /// <summary>Runs the action on the value, if there is one.</summary>
        void WithValue(Action<T> action);

        /// <summary>Bind: the function's optional for a value, None for None.</summary>
        IOptional<TResult> Select<TResult>(Func<T, IOptional<TResult>> selector);

        /// <summary>The value, or the fallback when there is none.</summary>
        T Else(T fallback);
    }
}
