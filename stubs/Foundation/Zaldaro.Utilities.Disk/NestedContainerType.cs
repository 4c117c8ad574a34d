// Stand-in for Zaldaro.Utilities.Disk.NestedContainerType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Disk
{
    /// <summary>The kind of container a file was detected to be.</summary>
    public enum NestedContainerType
    {
        NonContainer
    }
}
