// Stand-in for Zaldaro.Engine.Artifacts.Searching.IEngineGatherer, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public interface IEngineGatherer { }
}
