/*
 * Loads the JSON object, deletes a fixed set of top-level property names from it, then lets the
 * serializer populate a freshly constructed T from the properties that remain.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Zaldaro.Engine.Common.SearchDefinitions.JsonConverters
{
    /// <summary>
    /// Reads an object of type T while ignoring the given properties of the JSON.
    /// </summary>
    public class PropertyFilterConverter<T> : JsonConverter where T : new()
    {
        private readonly HashSet<string> _propertiesToFilter;

        public PropertyFilterConverter(params string[] propertiesToFilter)
        {
            // Duplicate names collapse in the set, and matching against JSON property names is
            // exact and case-sensitive.
            _propertiesToFilter = new HashSet<string>(propertiesToFilter);
        }

        /// <summary>
        /// This is never assigned, so it stays false and the serializer does not route writes to
        /// WriteJson.
        /// </summary>
        public override bool CanWrite { get; }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                var jo = JObject.Load(reader);
                foreach (var propertyToFilter in _propertiesToFilter)
                {
                    jo.Remove(propertyToFilter);
                }
                // The instance is always a new T, even when objectType is a subclass. For example,
                // reading {"Id":5,"Name":"a"} with "Id" filtered populates only Name, and Id keeps
                // T's default.
                var obj = new T();
                serializer.Populate(jo.CreateReader(), obj);

                return obj;
            }
            catch (Exception)
            {
                // Can't deserialize the value.
                return null;
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }
    }
}
