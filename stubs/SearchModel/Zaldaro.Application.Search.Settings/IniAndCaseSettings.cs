// Stand-in for Zaldaro.Application.Search.Settings.IniAndCaseSettings, from an assembly that cannot be had here.
// Settings as key=value lines of an INI file (section [Settings]); SettingsFilePath says which file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Zaldaro.Application.Search.Settings
{
    public static class IniAndCaseSettings
    {
        private const string Section = "Settings";
        private static readonly object FileLock = new object();

        /// <summary>The settings file; by default Settings.ini beside the program.</summary>
        public static string SettingsFilePath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.ini");

        /// <summary>True when the setting DisableHibernation is "yes" or "true".</summary>
        public static bool DisableHibernation
        {
            get
            {
                var value = GetValue(nameof(DisableHibernation));
                return string.Equals(value, "yes", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>The stored value, or null when the key is not in the file.</summary>
        public static string GetValue(string key)
        {
            lock (FileLock)
            {
                return Read().TryGetValue(key, out var value) ? value : null;
            }
        }

        public static void SetValue(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key) || key.Contains("="))
            {
                throw new ArgumentException("A setting key must be non-empty and hold no '='.", nameof(key));
            }

            lock (FileLock)
            {
                var values = Read();
                values[key] = (value ?? string.Empty).Replace("\r", " ").Replace("\n", " ");
                var folder = Path.GetDirectoryName(SettingsFilePath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                var lines = new[] { $"[{Section}]" }.Concat(values.Select(kv => $"{kv.Key}={kv.Value}"));
                File.WriteAllLines(SettingsFilePath, lines);
            }
        }

        private static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(SettingsFilePath))
            {
                return values;
            }

            var inSection = true;
            foreach (var raw in File.ReadAllLines(SettingsFilePath))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), Section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }

                var equals = line.IndexOf('=');
                if (inSection && equals > 0)
                {
                    values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }

            return values;
        }
    }
}
