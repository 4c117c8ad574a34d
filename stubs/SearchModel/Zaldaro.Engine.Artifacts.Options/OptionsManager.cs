// Stand-in for Zaldaro.Engine.Artifacts.Options.OptionsManager, from an assembly that cannot be had here.
// Keeps option values by option name and platform; its two Json.NET converters write the values with their types
// and read them back.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Engine.Options;

namespace Zaldaro.Engine.Artifacts.Options
{
    public class OptionsManager : IOptionsManager
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>(StringComparer.Ordinal);

        public T Get<T>(IOption<T> option)
        {
            if (option == null)
            {
                throw new ArgumentNullException(nameof(option));
            }

            var (key, _, _) = Describe(option.Name, option.Platform);
            lock (_lock)
            {
                if (_entries.TryGetValue(key, out var entry))
                {
                    return entry.Value is T value ? value : (T)Convert.ChangeType(entry.Value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            return option.Default;
        }

        public void Set<T>(IOption<T> option, T value)
        {
            if (option == null)
            {
                throw new ArgumentNullException(nameof(option));
            }

            var (key, name, platform) = Describe(option.Name, option.Platform);
            lock (_lock)
            {
                _entries[key] = new Entry(name, platform, typeof(T), value);
            }
        }

        public void Merge(IOptionsManager other)
        {
            if (other == null || ReferenceEquals(other, this))
            {
                return;
            }

            if (!(other is OptionsManager manager))
            {
                throw new NotSupportedException($"Options can only be merged from an {nameof(OptionsManager)}.");
            }

            foreach (var entry in manager.Entries())
            {
                lock (_lock)
                {
                    _entries[Key(entry.Name, entry.Platform)] = entry;
                }
            }
        }

        private IReadOnlyList<Entry> Entries()
        {
            lock (_lock)
            {
                return _entries.Values.OrderBy(e => e.Name, StringComparer.Ordinal).ThenBy(e => e.Platform, StringComparer.Ordinal).ToList();
            }
        }

        private void Add(Entry entry)
        {
            lock (_lock)
            {
                _entries[Key(entry.Name, entry.Platform)] = entry;
            }
        }

        /// <summary>The key of an option: its name and its platforms (written as the number of the PlatformIds flags).</summary>
        private static (string Key, string Name, string Platform) Describe(string name, PlatformIds platform)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("An option needs a name.", nameof(name));
            }

            var platformText = ((long)platform).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return (Key(name, platformText), name, platformText);
        }

        private static string Key(string name, string platform) => name + "|" + platform;

        /// <summary>The name under which a value type is written: full name, plus the assembly outside mscorlib.</summary>
        private static string TypeName(Type type)
        {
            return type.Assembly == typeof(object).Assembly ? type.FullName : $"{type.FullName}, {type.Assembly.GetName().Name}";
        }

        private static Type ResolveType(string typeName)
        {
            var type = Type.GetType(typeName, false);
            if (type == null)
            {
                throw new JsonSerializationException($"Unknown option value type '{typeName}'.");
            }

            return type;
        }

        private static JObject WriteEntry(Entry entry, JsonSerializer serializer)
        {
            return new JObject
            {
                ["Name"] = entry.Name,
                ["Platform"] = entry.Platform,
                ["Type"] = TypeName(entry.ValueType),
                ["Value"] = entry.Value == null ? JValue.CreateNull() : JToken.FromObject(entry.Value, serializer)
            };
        }

        private static Entry ReadEntry(JObject item, JsonSerializer serializer)
        {
            var name = (string)item["Name"];
            var platform = (string)item["Platform"] ?? string.Empty;
            var type = ResolveType((string)item["Type"]);
            var token = item["Value"];
            var value = token == null || token.Type == JTokenType.Null ? null : token.ToObject(type, serializer);
            return new Entry(name, platform, type, value);
        }

        private sealed class Entry
        {
            public Entry(string name, string platform, Type valueType, object value)
            {
                Name = name;
                Platform = platform;
                ValueType = valueType;
                Value = value;
            }

            public string Name { get; }

            public string Platform { get; }

            public Type ValueType { get; }

            public object Value { get; }
        }

        /// <summary>
        /// Writes an options manager as {"Options": [{"Name", "Platform", "Type", "Value"}...]} and reads that back
        /// into a new OptionsManager.
        /// </summary>
        public class OptionsManagerSerializer : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(IOptionsManager).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                if (value == null)
                {
                    writer.WriteNull();
                    return;
                }

                var manager = AsOptionsManager(value);
                var options = new JArray(manager.Entries().Select(e => WriteEntry(e, serializer)));
                new JObject { ["Options"] = options }.WriteTo(writer);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }

                var root = JObject.Load(reader);
                var manager = new OptionsManager();
                if (root["Options"] is JArray options)
                {
                    foreach (var item in options.OfType<JObject>())
                    {
                        manager.Add(ReadEntry(item, serializer));
                    }
                }

                return manager;
            }
        }

        /// <summary>
        /// The older form, kept for the obsolete SearchOptionsManagers: one property per option, named
        /// "name" or "name|platform", holding {"Type", "Value"}. Reading also accepts the newer form.
        /// </summary>
        public class LegacyOptionsManagerSerializer : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(IOptionsManager).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                if (value == null)
                {
                    writer.WriteNull();
                    return;
                }

                var root = new JObject();
                foreach (var entry in AsOptionsManager(value).Entries())
                {
                    var written = WriteEntry(entry, serializer);
                    root[entry.Platform.Length == 0 ? entry.Name : Key(entry.Name, entry.Platform)] =
                        new JObject { ["Type"] = written["Type"], ["Value"] = written["Value"] };
                }

                root.WriteTo(writer);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }

                var root = JObject.Load(reader);
                if (root["Options"] is JArray)
                {
                    using (var inner = root.CreateReader())
                    {
                        inner.Read();
                        return new OptionsManagerSerializer().ReadJson(inner, objectType, existingValue, serializer);
                    }
                }

                var manager = new OptionsManager();
                foreach (var property in root.Properties())
                {
                    if (!(property.Value is JObject item))
                    {
                        continue;
                    }

                    var separator = property.Name.LastIndexOf('|');
                    item = new JObject(item)
                    {
                        ["Name"] = separator < 0 ? property.Name : property.Name.Substring(0, separator),
                        ["Platform"] = separator < 0 ? string.Empty : property.Name.Substring(separator + 1)
                    };
                    manager.Add(ReadEntry(item, serializer));
                }

                return manager;
            }
        }

        private static OptionsManager AsOptionsManager(object value)
        {
            return value as OptionsManager
                ?? throw new JsonSerializationException($"Only an {nameof(OptionsManager)} can be written, not {value.GetType().FullName}.");
        }
    }
}
