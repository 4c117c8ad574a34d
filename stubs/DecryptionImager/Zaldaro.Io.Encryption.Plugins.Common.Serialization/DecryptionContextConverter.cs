// Stand-in for Zaldaro.Io.Encryption.Plugins.Common.Serialization.DecryptionContextConverter, from an assembly that cannot be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zaldaro.Io.Encryption.Api;
using Zaldaro.Io.Encryption.Api.Attacks;
using Zaldaro.Io.Encryption.Api.Decryption;

namespace Zaldaro.Io.Encryption.Plugins.Common.Serialization
{
    /// <summary>
    /// Writes a decryption context as its encryption type's name, its passwords and, for a
    /// file-based-encryption context, the recovery key path; reads it back against the plugins'
    /// encryption types.
    /// </summary>
    public class DecryptionContextConverter : JsonConverter
    {
        private readonly IReadOnlyList<IEncryptionTypeInfo> _knownTypes;

        public DecryptionContextConverter(IEnumerable<IEncryptionPlugin> plugins)
        {
            _knownTypes = (plugins ?? Enumerable.Empty<IEncryptionPlugin>()).Select(p => p.SupportedEncryptionType).ToList();
        }

        public override bool CanConvert(Type objectType) => typeof(IDecryptionContext).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            var context = (IDecryptionContext)value;
            var json = new JObject
            {
                ["EncryptionType"] = context.EncryptionType?.FriendlyName
            };
            switch (context.Attack)
            {
                case IPasswordListAttack list:
                    json["Passwords"] = new JArray(list.Passwords.Cast<object>().ToArray());
                    break;
                case IPasswordAttack single:
                    json["Password"] = single.Password;
                    break;
            }
            if (context is DellDataProtectionDecryptionContext ddp)
                json["RecoveryKeyPath"] = ddp.RecoveryKeyPath;
            json.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            var json = JObject.Load(reader);
            var typeName = (string)json["EncryptionType"];
            var encryptionType = EncryptionTypeConverter.Find(_knownTypes, typeName)
                ?? throw new JsonSerializationException($"No encryption plugin for encryption type \"{typeName}\".");

            IAttack attack = null;
            if (json["Passwords"] is JArray passwords)
                attack = new PasswordListAttack(passwords.Select(p => (string)p));
            else if (json["Password"] != null)
                attack = new PasswordAttack((string)json["Password"]);

            if (json.TryGetValue("RecoveryKeyPath", out var recoveryKeyPath))
                return new DellDataProtectionDecryptionContext(encryptionType, attack, (string)recoveryKeyPath);
            return new DecryptionContext(encryptionType, attack);
        }
    }
}
