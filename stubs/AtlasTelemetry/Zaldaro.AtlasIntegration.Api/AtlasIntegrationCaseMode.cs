// Stand-in for Zaldaro.AtlasIntegration.Api.AtlasIntegrationCaseMode, from an assembly that cannot be had here.
using System;

namespace Zaldaro.AtlasIntegration.Api
{
    /// <summary>How a scan relates to a server case: none, a new case, or an existing one.</summary>
    public enum AtlasIntegrationCaseMode
    {
        None,
        Create,
        Existing
    }
}
