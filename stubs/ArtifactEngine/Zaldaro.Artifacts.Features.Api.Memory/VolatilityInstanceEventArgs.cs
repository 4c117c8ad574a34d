// Stand-in for Zaldaro.Artifacts.Features.Api.Memory.VolatilityInstanceEventArgs, from an assembly that cannot be had here.
// Which plugin instance slot started or finished, and what it runs.
using System;

namespace Zaldaro.Artifacts.Features.Api.Memory
{
    public class VolatilityInstanceEventArgs : EventArgs
    {
        public VolatilityInstanceEventArgs(int instanceCount, string friendlyDescription)
        {
            InstanceCount = instanceCount;
            FriendlyDescription = friendlyDescription;
        }

        /// <summary>The instance slot, 0 to MaxInstances - 1.</summary>
        public int InstanceCount { get; }

        public string FriendlyDescription { get; }
    }
}
