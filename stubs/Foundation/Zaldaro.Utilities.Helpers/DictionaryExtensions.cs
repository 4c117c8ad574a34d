// Stand-in for Zaldaro.Utilities.Helpers.DictionaryExtensions, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zaldaro.Utilities.Helpers
{
    public static class DictionaryExtensions
    {
        /// <summary>A read-only view of the dictionary.</summary>
        public static IReadOnlyDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(nameof(dictionary));
            }

            return new ReadOnlyDictionary<TKey, TValue>(dictionary);
        }
    }
}
