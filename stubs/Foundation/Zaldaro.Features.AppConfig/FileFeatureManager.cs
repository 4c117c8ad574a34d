// Stand-in for the feature manager of Zaldaro.Features.AppConfig, from an assembly that cannot be had here.
// Reads feature flags from a plain settings file. Every flag is off unless the file turns it on.
//
// File format, one setting a line; blank lines and lines starting with '#' or ';' are ignored:
//     <guid> = on                 (on/true/yes/1/enabled turn it on; off/false/no/0/disabled turn it off)
//     <guid>.<key> = <value>      (a configuration value of the flag)
// The guid may be written with or without braces. A missing file means every flag is off.
using System;
using System.Collections.Generic;
using System.IO;
using Zaldaro.Logging;

namespace Zaldaro.Features.AppConfig
{
    public sealed class FileFeatureManager : IFeatureManager
    {
        private readonly object _lock = new object();
        private readonly string _settingsFilePath;
        private Dictionary<Guid, FeatureFlag> _flags = new Dictionary<Guid, FeatureFlag>();
        private bool _isOpen;

        public FileFeatureManager(string settingsFilePath)
        {
            if (string.IsNullOrEmpty(settingsFilePath))
            {
                throw new ArgumentException("A feature settings file path is needed.", nameof(settingsFilePath));
            }
            _settingsFilePath = settingsFilePath;
        }

        public bool IsOpen
        {
            get { lock (_lock) { return _isOpen; } }
        }

        /// <summary>The flag with the id; the file is read on first use if Open was not called.</summary>
        public IFeatureFlag this[Guid featureId]
        {
            get
            {
                lock (_lock)
                {
                    if (!_isOpen)
                    {
                        OpenLocked();
                    }
                    return _flags.TryGetValue(featureId, out var flag)
                        ? flag
                        : new FeatureFlag(featureId, false, null);
                }
            }
        }

        /// <summary>Reads (or reads again) the settings file.</summary>
        public void Open()
        {
            lock (_lock)
            {
                OpenLocked();
            }
        }

        private void OpenLocked()
        {
            _flags = File.Exists(_settingsFilePath)
                ? Parse(File.ReadAllLines(_settingsFilePath), _settingsFilePath)
                : new Dictionary<Guid, FeatureFlag>();
            _isOpen = true;
        }

        private static Dictionary<Guid, FeatureFlag> Parse(IEnumerable<string> lines, string source)
        {
            var enabled = new Dictionary<Guid, bool>();
            var configurations = new Dictionary<Guid, Dictionary<string, string>>();
            var lineNumber = 0;
            foreach (var rawLine in lines)
            {
                lineNumber++;
                var line = rawLine.Trim();
                if (line.Length == 0 || line[0] == '#' || line[0] == ';')
                {
                    continue;
                }

                var equals = line.IndexOf('=');
                if (equals <= 0)
                {
                    Logger.Warn($"Feature settings {source}, line {lineNumber}: no '=' in '{line}'; line ignored.");
                    continue;
                }

                var name = line.Substring(0, equals).Trim();
                var value = line.Substring(equals + 1).Trim();
                var dot = name.IndexOf('.');
                var idText = dot < 0 ? name : name.Substring(0, dot);
                if (!Guid.TryParse(idText, out var id))
                {
                    Logger.Warn($"Feature settings {source}, line {lineNumber}: '{idText}' is not a GUID; line ignored.");
                    continue;
                }

                if (dot < 0)
                {
                    if (TryParseSwitch(value, out var on))
                    {
                        enabled[id] = on;
                    }
                    else
                    {
                        Logger.Warn($"Feature settings {source}, line {lineNumber}: '{value}' is not on or off; the flag stays off.");
                        enabled[id] = false;
                    }
                    continue;
                }

                var key = name.Substring(dot + 1).Trim();
                if (key.Length == 0)
                {
                    Logger.Warn($"Feature settings {source}, line {lineNumber}: empty key; line ignored.");
                    continue;
                }
                if (!configurations.TryGetValue(id, out var configuration))
                {
                    configuration = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    configurations[id] = configuration;
                }
                configuration[key] = value;
            }

            var flags = new Dictionary<Guid, FeatureFlag>();
            foreach (var id in enabled.Keys)
            {
                configurations.TryGetValue(id, out var configuration);
                flags[id] = new FeatureFlag(id, enabled[id], configuration);
            }
            foreach (var pair in configurations)
            {
                if (!flags.ContainsKey(pair.Key))
                {
                    flags[pair.Key] = new FeatureFlag(pair.Key, false, pair.Value);
                }
            }
            return flags;
        }

        private static bool TryParseSwitch(string value, out bool on)
        {
            switch (value.ToLowerInvariant())
            {
                case "on":
                case "true":
                case "yes":
                case "1":
                case "enabled":
                    on = true;
                    return true;
                case "off":
                case "false":
                case "no":
                case "0":
                case "disabled":
                    on = false;
                    return true;
                default:
                    on = false;
                    return false;
            }
        }
    }
}
