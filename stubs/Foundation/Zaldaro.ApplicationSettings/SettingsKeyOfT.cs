// Stand-in for Zaldaro.ApplicationSettings.SettingsKey`1, from an assembly that cannot be had here.
// A typed setting declared by a service of its own (for example a general setting of the jobs): its name and the
// value it has until the host sets one.
using System;

namespace Zaldaro.ApplicationSettings
{
    public sealed class SettingsKey<T>
    {
        public SettingsKey(string name, T defaultValue)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("A setting needs a name.", nameof(name));
            }
            Name = name;
            DefaultValue = defaultValue;
        }

        public string Name { get; }

        public T DefaultValue { get; }

        public override string ToString() => Name;
    }
}
