// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.Serialization.EncryptionTypeConverter, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Items;

namespace Zaldaro.Io.Encryption.Plugins.Common.Serialization
{
    /// <summary>
    /// Writes an encryption type as its friendly name and reads it back as the known type of that
    /// name (the None type included).
    /// </summary>
    public class EncryptionTypeConverter : JsonConverter
    {
        private readonly IReadOnlyList<IEncryptionTypeInfo> _knownTypes;

        public EncryptionTypeConverter(IEnumerable<IEncryptionTypeInfo> knownTypes)
        {
            _knownTypes = (knownTypes ?? Enumerable.Empty<IEncryptionTypeInfo>())
                .Concat(new[] { NonePlugin.NoneEncryptionType.Instance })
                .Where(t => t != null)
                .ToList();
        }

        public override bool CanConvert(Type objectType) => typeof(IEncryptionTypeInfo).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                writer.WriteNull();
            else
                writer.WriteValue(((IEncryptionTypeInfo)value).FriendlyName);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var name = Convert.ToString(reader.Value);
            return Find(_knownTypes, name)
                ?? throw new JsonSerializationException($"Unknown encryption type \"{name}\".");
        }

        internal static IEncryptionTypeInfo Find(IEnumerable<IEncryptionTypeInfo> types, string friendlyName)
        {
            return types.FirstOrDefault(t => string.Equals(t.FriendlyName, friendlyName, StringComparison.Ordinal));
        }
    }
}
