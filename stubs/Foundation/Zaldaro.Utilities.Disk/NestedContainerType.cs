// Stand-in for Zaldaro.Utilities.Disk.NestedContainerType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Disk
{
    public enum NestedContainerType { }
}
