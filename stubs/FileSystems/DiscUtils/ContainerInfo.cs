// Stand-in for DiscUtils.ContainerInfo, from an assembly that cannot be had here.
using System.Collections.Generic;

namespace DiscUtils
{
    public sealed class ContainerInfo
    {
        public ContainerInfo(IList<ContainerVolume> volumes)
        {
            Volumes = volumes ?? new List<ContainerVolume>();
        }

        public IList<ContainerVolume> Volumes { get; }
    }
}
