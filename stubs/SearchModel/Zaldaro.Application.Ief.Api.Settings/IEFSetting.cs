// Stand-in for Zaldaro.Application.Ief.Api.Settings.IEFSetting, from an assembly that cannot be had here.
// One named setting with a default, loaded from and written to the settings file of IniAndCaseSettings.
using System;
using Zaldaro.Application.Search.Settings;

namespace Zaldaro.Application.Ief.Api.Settings
{
    public class IEFSetting
    {
        public IEFSetting(string name, string defaultValue)
            : this(name, defaultValue, false)
        {
        }

        /// <param name="isEncrypted">True for a setting whose value is kept in encrypted form (a password); the
        /// caller encrypts and decrypts it, the setting stores the text as given.</param>
        public IEFSetting(string name, string defaultValue, bool isEncrypted)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            DefaultValue = defaultValue;
            Value = defaultValue;
            IsEncrypted = isEncrypted;
        }

        public string Name { get; }

        public string DefaultValue { get; }

        public string Value { get; set; }

        public bool IsEncrypted { get; }

        /// <summary>Reads the stored value; a setting never stored keeps its default.</summary>
        public void LoadFromDb()
        {
            Value = IniAndCaseSettings.GetValue(Name) ?? DefaultValue;
        }

        public void WriteToDb()
        {
            IniAndCaseSettings.SetValue(Name, Value ?? string.Empty);
        }
    }
}
