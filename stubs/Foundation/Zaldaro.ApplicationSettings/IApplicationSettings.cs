// Stand-in for Zaldaro.ApplicationSettings.IApplicationSettings, from an assembly that cannot be had here.
using System;

namespace Zaldaro.ApplicationSettings
{
    public interface IApplicationSettings
    {
        /// <summary>The value of a setting, converted to T.</summary>
        T Get<T>(SettingsKey key);

        /// <summary>The value of a typed setting; its default until one is set.</summary>
        T Get<T>(SettingsKey<T> key);

        /// <summary>The folder for temporary files of a scan of the case at casePath.</summary>
        string TempFolderPath(string casePath);
    }
}
