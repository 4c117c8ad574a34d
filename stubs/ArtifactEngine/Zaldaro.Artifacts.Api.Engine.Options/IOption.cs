// Stand-in for Zaldaro.Artifacts.Api.Engine.Options.IOption, from an assembly that cannot be had here.
// A named engine option with a default value.
using System;

namespace Zaldaro.Artifacts.Api.Engine.Options
{
    public interface IOption<T>
    {
        string Name { get; }

        T Default { get; }

        Type OptionType { get; }

        PlatformIds Platform { get; }
    }
}
