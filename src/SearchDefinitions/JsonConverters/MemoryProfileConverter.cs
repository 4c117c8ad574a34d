/*
 * Converts memory profiles declared as IMemoryProfile to and from a two-property JSON object
 * holding Name and KdbgAddress, constructing a MemoryProfile when reading.
 */
using Zaldaro.Volatility.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Zaldaro.Engine.Common.SearchDefinitions.JsonConverters
{
    public sealed class MemoryProfileConverter : JsonConverter
    {
        private const string KdbgAddressTag = "KdbgAddress";
        private const string NameTag = "Name";

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var memoryProfile = (IMemoryProfile)value;
            var joMemoryProfile = new JObject { { NameTag, memoryProfile.Name }, { KdbgAddressTag, memoryProfile.KdbgAddress } };
            // The serializer's converters are passed on so the two values are written with the
            // same custom conversions the outer serialization uses.
            joMemoryProfile.WriteTo(writer, serializer.Converters.ToArray());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                var jo = JObject.Load(reader);
                // Both fields are read as strings. A missing property or a non-object token
                // throws, and the catch returns null.
                return new MemoryProfile(jo[NameTag].Value<string>(), jo[KdbgAddressTag].Value<string>());
            }
            catch (Exception)
            {
                // Can't deserialize the value.
                return null;
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IMemoryProfile) == objectType;
        }
    }
}
