// Stand-in for Zaldaro.Engine.Artifacts.Searching.IContextFactory, from an assembly that cannot be had here.
using System;
using Zaldaro.Artifacts.Api.Engine;

namespace Zaldaro.Engine.Artifacts.Searching
{
    public interface IContextFactory
    {
        IContext Create(IEngineSearchable searchable);
    }
}
