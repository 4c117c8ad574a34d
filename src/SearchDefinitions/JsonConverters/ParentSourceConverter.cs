/*
 * Removes any ISource value, or any type assignable to it, from serialized data: it is always
 * written as JSON null and always read back as null, whatever the input holds.
 */
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Newtonsoft.Json;
using System;

namespace Zaldaro.Engine.Common.SearchDefinitions.JsonConverters
{
    public sealed class ParentSourceConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Just write a null value.
            serializer.Serialize(writer, null);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return null;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(ISource).IsAssignableFrom(objectType);
        }
    }
}
