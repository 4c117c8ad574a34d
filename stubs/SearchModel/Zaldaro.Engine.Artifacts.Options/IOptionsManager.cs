// Stand-in for Zaldaro.Engine.Artifacts.Options.IOptionsManager, from an assembly that cannot be had here.
using System;
using Zaldaro.Artifacts.Api.Engine.Options;

namespace Zaldaro.Engine.Artifacts.Options
{
    /// <summary>The values of a scan's options; an option never set reads as its default.</summary>
    public interface IOptionsManager : IReadOnlyOptionsManager
    {
        new T Get<T>(IOption<T> option);

        void Set<T>(IOption<T> option, T value);

        /// <summary>Copies every value set in the other manager into this one, replacing values of the same option.</summary>
        void Merge(IOptionsManager other);
    }
}
