// Stand-in for Zaldaro.Application.Search.Locations.ConcreteTypeJsonConverter, from an assembly that cannot be had here.
// Reads a property typed as an interface into the given class (for the proxy locations of backups).
using System;
using Newtonsoft.Json;

namespace Zaldaro.Application.Search.Locations
{
    public sealed class ConcreteTypeJsonConverter<T> : JsonConverter
        where T : class
    {
        public override bool CanConvert(Type objectType) => objectType.IsAssignableFrom(typeof(T));

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.Null ? null : serializer.Deserialize<T>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value, value?.GetType() ?? typeof(T));
        }
    }
}
