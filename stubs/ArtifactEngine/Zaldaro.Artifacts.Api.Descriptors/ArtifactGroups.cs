// Stand-in for Zaldaro.Artifacts.Api.Descriptors.ArtifactGroups, from an assembly that cannot be had here.
// Ids of the well-known artifact groups.
using System;

namespace Zaldaro.Artifacts.Api.Descriptors
{
    public static class ArtifactGroups
    {
        public static readonly Guid ApplicationUsage = new Guid("b2e1d4c3-1c7f-4d2f-8e68-7f6c1a2b3001");
        public static readonly Guid Communication = new Guid("b2e1d4c3-1c7f-4d2f-8e68-7f6c1a2b3002");
        /// <summary>The group src's MemorySearcher counts as memory artifacts.</summary>
        public static readonly Guid Memory = new Guid("fff8129f-1ff6-487f-a29c-d7581bd07e0e");
    }
}
