// Stand-in for Zaldaro.Utilities.Exceptions.Try, from an assembly that cannot be had here.
// Runs code and catches its exception, as the product's release builds do.
using System;
using System.Diagnostics;

namespace Zaldaro.Utilities.Exceptions
{
    public static class Try
    {
        /// <summary>Runs the action; an exception is caught and traced, not thrown.</summary>
        public static void InReleaseMode(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            try
            {
                action();
            }
            catch (Exception e)
            {
                Trace.TraceError("Exception caught by Try.InReleaseMode: {0}", e);
            }
        }

        /// <summary>Runs the function; its result or its exception is kept in the returned TryResult.</summary>
        public static TryResult<T> InReleaseMode<T>(Func<T> function)
        {
            if (function == null)
            {
                throw new ArgumentNullException(nameof(function));
            }

            try
            {
                return TryResult<T>.Success(function());
            }
            catch (Exception e)
            {
                return TryResult<T>.Failure(e);
            }
        }
    }
}
