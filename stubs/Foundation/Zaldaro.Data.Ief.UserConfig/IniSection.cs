// Stand-in for Zaldaro.Data.Ief.UserConfig.IniSection, from an assembly that cannot be had here.
// A "[Name]" section of an INI file and its keys, in file order; key names compare without case.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldaro.Data.Ief.UserConfig
{
    public sealed class IniSection
    {
        private readonly List<IniKey> _keys = new List<IniKey>();

        public IniSection(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        public IEnumerable<IniKey> Keys => _keys.AsReadOnly();

        internal IniKey Find(string keyName)
        {
            return _keys.FirstOrDefault(k => string.Equals(k.Name, keyName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Adds the key, or sets the value of the key with that name.</summary>
        internal void Set(string keyName, string value)
        {
            var key = Find(keyName);
            if (key == null)
            {
                _keys.Add(new IniKey(keyName, value));
            }
            else
            {
                key.Value = value ?? string.Empty;
            }
        }

        public override string ToString() => "[" + Name + "]";
    }
}
