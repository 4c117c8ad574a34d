// Stand-in for Zaldaro.Engine.Artifacts.Searching.IContext, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public interface IContext { }
}
