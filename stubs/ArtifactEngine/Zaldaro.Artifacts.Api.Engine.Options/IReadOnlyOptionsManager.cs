// Stand-in for Zaldaro.Artifacts.Api.Engine.Options.IReadOnlyOptionsManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Engine.Options
{
    public interface IReadOnlyOptionsManager
    {
        /// <summary>The option's value, or its default when it was never set.</summary>
        T Get<T>(IOption<T> option);
    }
}
