// Stand-in for Zaldaro.Utilities.Dictionaries.DictionaryExtensions, from an assembly that cannot be had here.
// Dictionary helpers that net48 lacks.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zaldaro.Utilities.Dictionaries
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

        /// <summary>The value under the key; when there is none, the factory's value, which is stored first.</summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> valueFactory)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(nameof(dictionary));
            }

            if (valueFactory == null)
            {
                throw new ArgumentNullException(nameof(valueFactory));
            }

            if (!dictionary.TryGetValue(key, out var value))
            {
                value = valueFactory(key);
                dictionary.Add(key, value);
            }

            return value;
        }

        /// <summary>Lets a key/value pair be deconstructed: <c>foreach (var (key, value) in dictionary)</c>.</summary>
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
