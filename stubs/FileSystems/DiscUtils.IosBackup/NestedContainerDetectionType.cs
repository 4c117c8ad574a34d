// Stand-in for DiscUtils.IosBackup.NestedContainerDetectionType, from an assembly that cannot be had here.
using System;

namespace DiscUtils.IosBackup
{
    public enum NestedContainerDetectionType { }
}
