// Stand-in for Zaldaro.Artifacts.Api.Engine.Options.IReadOnlyOptionsManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Engine.Options
{
    public interface IReadOnlyOptionsManager { }
}
