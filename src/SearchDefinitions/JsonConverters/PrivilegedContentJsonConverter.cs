/*
 * Reads a JSON object's KeywordListPath and TagName properties into a (string, string) tuple and
 * is keyed to that exact tuple type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Zaldaro.Engine.Common.SearchDefinitions.JsonConverters
{
    public class PrivilegedContentJsonConverter : JsonConverter
    {
        private const string KeyWordListPath = "KeywordListPath";
        private const string TagName = "TagName";

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jo = JObject.Load(reader);
            // There is no catch here, so a missing property or a non-object token raises an
            // exception to the caller.
            return (jo[KeyWordListPath].Value<string>(), jo[TagName].Value<string>());
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof((string, string));
        }
    }
}
