// Stand-in for Zaldaro.AtlasIntegration.Api.IAtlasIntegration, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    public interface IAtlasIntegration { }
}
