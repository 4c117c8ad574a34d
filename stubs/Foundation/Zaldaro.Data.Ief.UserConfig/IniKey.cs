// Stand-in for the key type of Zaldaro.Data.Ief.UserConfig, from an assembly that cannot be had here.
// One "name=value" line of an INI section.
using System;

namespace Zaldaro.Data.Ief.UserConfig
{
    public sealed class IniKey
    {
        public IniKey(string name, string value)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Value = value ?? string.Empty;
        }

        public string Name { get; }

        public string Value { get; internal set; }

        public override string ToString() => Name + "=" + Value;
    }
}
