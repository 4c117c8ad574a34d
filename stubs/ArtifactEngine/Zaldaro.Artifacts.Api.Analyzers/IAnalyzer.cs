// Stand-in for Zaldaro.Artifacts.Api.Analyzers.IAnalyzer, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Analyzers
{
    public interface IAnalyzer { }
}
