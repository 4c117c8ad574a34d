// Stand-in for Zaldaro.Matching.Api.IPatternEngineBuilderFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Matching.Api
{
    public interface IPatternEngineBuilderFactory { }
}
