// Stand-in for Zaldaro.Utilities.Monads.Optional, from an assembly that cannot be had here.
// Makes IOptional<T> values; also the extensions src calls on values and sequences.
using System;
using System.Collections.Generic;

namespace Zaldaro.Utilities.Monads
{
    public static class Optional
    {
        /// <summary>An optional holding the value, which must not be null; also <c>value.Some()</c>.</summary>
        public static IOptional<T> Some<T>(this T value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value), "Optional.Some needs a value; use None or IfNotDefault for null.");
            }

            return new OptionalValue<T>(true, value);
        }

        public static IOptional<T> None<T>()
        {
            return new OptionalValue<T>(false, default(T));
        }

        /// <summary>None for null or the default value, otherwise Some.</summary>
        public static IOptional<T> IfNotDefault<T>(T value)
        {
            return EqualityComparer<T>.Default.Equals(value, default(T)) ? None<T>() : new OptionalValue<T>(true, value);
        }

        /// <summary>The optional's value, or the fallback when there is none.</summary>
        public static T Else<T>(this IOptional<T> optional, T fallback)
        {
            if (optional == null)
            {
                throw new ArgumentNullException(nameof(optional));
            }

            return optional.HasValue ? optional.Value : fallback;
        }

        /// <summary>The first element that matches, or None.</summary>
        public static IOptional<T> FirstOrNone<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }

            foreach (var item in source)
            {
                if (predicate(item))
                {
                    return new OptionalValue<T>(true, item);
                }
            }

            return None<T>();
        }
    }
}
