// Stand-in for Zaldaro.AtlasIntegration.Api.AtlasIntegrationCaseMode, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    public enum AtlasIntegrationCaseMode { }
}
