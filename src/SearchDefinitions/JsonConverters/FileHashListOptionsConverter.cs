/*
 * Serializes a FileHashListOptions object as a JSON object and rebuilds it from one, taking the
 * hash lookup service from the constructor because the JSON never holds it. Writing reflects over
 * the public properties of the value's runtime type and hands each value back to the serializer.
 * Reading pulls four named fields and passes them, with the lookup, to the FileHashListOptions
 * constructor, turning any failure into null.
 */
using Zaldaro.Application.Ief.Api;
using Zaldaro.Application.Search.Hashing.Files;
using Zaldaro.Data.Hashing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;

namespace Zaldaro.Engine.Common.SearchDefinitions.JsonConverters
{
    public sealed class FileHashListOptionsConverter : JsonConverter
    {
        private readonly IHashLookup _hashLookup;

        public FileHashListOptionsConverter(IHashLookup hashLookup)
        {
            _hashLookup = hashLookup;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                serializer.Serialize(writer, null);
                return;
            }

            var properties = value.GetType().GetProperties();
            writer.WriteStartObject();
            foreach (var property in properties)
            {
                writer.WritePropertyName(property.Name);
                serializer.Serialize(writer, property.GetValue(value, null));
            }
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                var jo = JToken.ReadFrom(reader);
                // A missing or unconvertible field throws, and the catch below yields null.
                // SelectedFileHashType is read as a number and cast, so a stored 2 becomes
                // (FileHashType)2.
                return new FileHashListOptions(jo["FileSkippingEnabled"].Value<bool>(), _hashLookup, 
                    jo["MaximumFileSizeToHashMb"].Value<long>(), (FileHashType)jo["SelectedFileHashType"].Value<int>(), 
                    jo["FileHashingEnabled"].Value<bool>());
            }
            catch (Exception)
            {
                // Can't deserialize the value.
                return null;
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(FileHashListOptions) == objectType;
        }
    }
}
