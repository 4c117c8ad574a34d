// Stand-in for Zaldaro.Artifacts.Api.Options.Option, from an assembly that cannot be had here.
// A plain option: a name and a default, on every platform.
using System;
using Zaldaro.Artifacts.Api.Engine;
using Zaldaro.Artifacts.Api.Engine.Options;

namespace Zaldaro.Artifacts.Api.Options
{
    public class Option<T> : IOption<T>
    {
        public Option(string name, T defaultValue)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("An option needs a name.", nameof(name));
            }

            Name = name;
            Default = defaultValue;
        }

        public string Name { get; }

        public T Default { get; }

        public Type OptionType => typeof(T);

        public PlatformIds Platform => Platforms.All;

        public override string ToString() => Name;
    }
}
