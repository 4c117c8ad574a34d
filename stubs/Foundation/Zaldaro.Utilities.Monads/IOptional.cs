// Stand-in for Zaldaro.Utilities.Monads.IOptional, from an assembly that cannot be had here.
// A value that may be absent (Some or None).
using System;

namespace Zaldaro.Utilities.Monads
{
    /// <remarks>Covariant, so an optional of a derived type is one of its base type; Else is an extension (Optional.Else).</remarks>
    public interface IOptional<out T>
    {
        bool HasValue { get; }

        /// <summary>The value; throws when there is none.</summary>
        T Value { get; }

        /// <summary>Runs the action on the value, if there is one.</summary>
        void WithValue(Action<T> action);

        /// <summary>Bind: the function's optional for a value, None for None.</summary>
        IOptional<TResult> Select<TResult>(Func<T, IOptional<TResult>> selector);
    }
}
