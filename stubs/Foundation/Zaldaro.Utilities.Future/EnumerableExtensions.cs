// Stand-in for Zaldaro.Utilities.Future.EnumerableExtensions, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Utilities.Future
{
    public static class EnumerableExtensions
    {
        /// <summary>The elements that match the predicate, lazily (like Where).</summary>
        public static IEnumerable<T> Filter<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }

            return source.Where(predicate);
        }
    }
}
