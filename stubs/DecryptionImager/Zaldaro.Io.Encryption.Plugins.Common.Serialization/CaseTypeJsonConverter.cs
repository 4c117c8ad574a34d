// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.Serialization.CaseTypeJsonConverter, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zaldaro.Model.Case.CaseTypes;

namespace Zaldaro.Io.Encryption.Plugins.Common.Serialization
{
    /// <summary>
    /// Writes a case type as the JSON object of its public properties and reads it back as the
    /// known case type (from the case types given) whose properties are the same.
    /// </summary>
    public class CaseTypeJsonConverter : JsonConverter
    {
        private readonly ICaseTypes _caseTypes;

        public CaseTypeJsonConverter(ICaseTypes caseTypes)
        {
            _caseTypes = caseTypes;
        }

        public override bool CanConvert(Type objectType) => typeof(ICaseType).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                writer.WriteNull();
            else
                JToken.FromObject(value).WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            var json = JToken.Load(reader);
            var known = (_caseTypes as IEnumerable<ICaseType>) ?? Enumerable.Empty<ICaseType>();
            return known.FirstOrDefault(t => JToken.DeepEquals(JToken.FromObject(t), json))
                ?? throw new JsonSerializationException($"Unknown case type {json.ToString(Formatting.None)}.");
        }
    }
}
