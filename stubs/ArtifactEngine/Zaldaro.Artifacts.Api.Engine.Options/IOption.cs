// Stand-in for Zaldaro.Artifacts.Api.Engine.Options.IOption, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Engine.Options
{
    public interface IOption<T> { }
}
