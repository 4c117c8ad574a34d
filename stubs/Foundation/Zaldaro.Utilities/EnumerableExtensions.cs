// Stand-in for Zaldaro.Utilities.EnumerableExtensions, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Utilities
{
    public static class EnumerableExtensions
    {
        /// <summary>Applies the function to each element, lazily (like Select).</summary>
        public static IEnumerable<TResult> Map<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            return source.Select(selector);
        }
    }
}
