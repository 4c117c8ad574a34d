// Stand-in for Zaldaro.Data.Ief.UserConfig.IniConfig, from an assembly that cannot be had here.
// Reads and writes INI text: "[Section]" lines, "key=value" lines, and comment lines starting with ';' or '#'.
// Names are trimmed and compared without case; a repeated key keeps its last value; keys before the first section
// go to a section with an empty name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Zaldaro.Data.Ief.UserConfig
{
    public class IniConfig
    {
        private readonly List<IniSection> _sections = new List<IniSection>();

        public IEnumerable<IniSection> Sections => _sections.AsReadOnly();

        /// <summary>Reads an INI file. A missing or unreadable file throws an IOException.</summary>
        public static IniConfig Load(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            return Parse(File.ReadAllLines(path));
        }

        internal static IniConfig Parse(IEnumerable<string> lines)
        {
            var config = new IniConfig();
            IniSection current = null;
            foreach (var rawLine in lines)
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }

                if (line[0] == '[')
                {
                    var end = line.IndexOf(']');
                    var name = (end < 0 ? line.Substring(1) : line.Substring(1, end - 1)).Trim();
                    current = config.GetOrAddSection(name);
                    continue;
                }

                var equals = line.IndexOf('=');
                var keyName = (equals < 0 ? line : line.Substring(0, equals)).Trim();
                var value = equals < 0 ? string.Empty : line.Substring(equals + 1).Trim();
                if (keyName.Length == 0)
                {
                    continue;
                }
                if (current == null)
                {
                    current = config.GetOrAddSection(string.Empty);
                }
                current.Set(keyName, value);
            }
            return config;
        }

        public bool ContainsSection(string sectionName)
        {
            return FindSection(sectionName) != null;
        }

        /// <summary>Adds an empty section; nothing happens when it is already there.</summary>
        public void AddSection(string sectionName)
        {
            GetOrAddSection(sectionName);
        }

        /// <summary>Sets a key of a section, adding the section when it is missing.</summary>
        public void AddKey(string sectionName, string keyName, string value)
        {
            if (keyName == null)
            {
                throw new ArgumentNullException(nameof(keyName));
            }
            GetOrAddSection(sectionName).Set(keyName.Trim(), value);
        }

        /// <summary>The value of the key, or defaultValue when the section or the key is missing.</summary>
        public string TryGetKey(string sectionName, string keyName, string defaultValue)
        {
            var key = FindSection(sectionName)?.Find(keyName);
            return key == null ? defaultValue : key.Value;
        }

        /// <summary>Writes the configuration as INI text to the file, replacing it.</summary>
        public void Write(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            var builder = new StringBuilder();
            foreach (var section in _sections)
            {
                if (builder.Length > 0)
                {
                    builder.AppendLine();
                }
                if (section.Name.Length > 0 || _sections.IndexOf(section) > 0)
                {
                    builder.Append('[').Append(section.Name).Append(']').AppendLine();
                }
                foreach (var key in section.Keys)
                {
                    builder.Append(key.Name).Append('=').Append(key.Value).AppendLine();
                }
            }
            File.WriteAllText(path, builder.ToString(), new UTF8Encoding(false));
        }

        private IniSection FindSection(string sectionName)
        {
            var name = (sectionName ?? string.Empty).Trim();
            return _sections.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private IniSection GetOrAddSection(string sectionName)
        {
            var section = FindSection(sectionName);
            if (section == null)
            {
                section = new IniSection((sectionName ?? string.Empty).Trim());
                _sections.Add(section);
            }
            return section;
        }
    }
}
