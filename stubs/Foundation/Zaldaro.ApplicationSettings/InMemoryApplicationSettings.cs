// Stand-in for the application settings service of Zaldaro.ApplicationSettings, from an assembly that cannot be had here.
// Settings held in memory: every key starts at a plain default and the host may set any of them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Zaldaro.ApplicationSettings
{
    public sealed class InMemoryApplicationSettings : IApplicationSettings
    {
        private readonly object _lock = new object();
        private readonly Dictionary<SettingsKey, object> _values = new Dictionary<SettingsKey, object>();
        private readonly Dictionary<string, object> _typedValues = new Dictionary<string, object>(StringComparer.Ordinal);
        private string _tempFolder;

        public InMemoryApplicationSettings()
        {
            _values[SettingsKey.ATLAS_ENABLED] = false;
            _values[SettingsKey.ATLAS_SERVER_URL] = string.Empty;
            _values[SettingsKey.ATLAS_API_KEY] = string.Empty;
            _values[SettingsKey.CaseWriteToDestAllocatedOnDisk] = true;
            _values[SettingsKey.ComputeFileHashes] = false;
            _values[SettingsKey.DynamicApplicationFinder_Enabled] = false;
            _values[SettingsKey.EnablePhotoDna] = false;
            _values[SettingsKey.EnablePictureCategorization] = false;
            _values[SettingsKey.NonRelevantFilesIgnoreThumbsDb] = false;
            _values[SettingsKey.VolatilityPluginTimeoutSeconds] = 3600;
            // FileHashType has no value until the host sets one, and then reads as the enum's default.
        }

        public T Get<T>(SettingsKey key)
        {
            object value;
            lock (_lock)
            {
                _values.TryGetValue(key, out value);
            }
            return Convert<T>(value, key.ToString());
        }

        public T Get<T>(SettingsKey<T> key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            lock (_lock)
            {
                if (_typedValues.TryGetValue(key.Name, out var value))
                {
                    return Convert<T>(value, key.Name);
                }
            }
            return key.DefaultValue;
        }

        public void Set<T>(SettingsKey key, T value)
        {
            lock (_lock)
            {
                _values[key] = value;
            }
        }

        public void Set<T>(SettingsKey<T> key, T value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            lock (_lock)
            {
                _typedValues[key.Name] = value;
            }
        }

        /// <summary>The folder for temporary files; when none is set, TempFolderPath gives a "Temp" folder in the case.</summary>
        public string TempFolder
        {
            get { lock (_lock) { return _tempFolder; } }
            set { lock (_lock) { _tempFolder = value; } }
        }

        public string TempFolderPath(string casePath)
        {
            var tempFolder = TempFolder;
            if (!string.IsNullOrEmpty(tempFolder))
            {
                return tempFolder;
            }
            if (string.IsNullOrEmpty(casePath))
            {
                return Path.Combine(Path.GetTempPath(), "Zaldaro");
            }
            return Path.Combine(casePath, "Temp");
        }

        private static T Convert<T>(object value, string name)
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T typed)
            {
                return typed;
            }
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (target.IsEnum)
                {
                    return value is string text
                        ? (T)Enum.Parse(target, text, true)
                        : (T)Enum.ToObject(target, value);
                }
                return (T)System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
                throw new InvalidCastException($"The setting {name} holds '{value}', which is not a {typeof(T).Name}.", e);
            }
        }
    }
}
