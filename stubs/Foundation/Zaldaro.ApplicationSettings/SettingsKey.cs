// Stand-in for Zaldaro.ApplicationSettings.SettingsKey, from an assembly that cannot be had here.
using System;

namespace Zaldaro.ApplicationSettings
{
    public enum SettingsKey { }
}
