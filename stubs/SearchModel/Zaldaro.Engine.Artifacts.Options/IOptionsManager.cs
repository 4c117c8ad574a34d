// Stand-in for Zaldaro.Engine.Artifacts.Options.IOptionsManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Artifacts.Options
{
    public interface IOptionsManager { }
}
