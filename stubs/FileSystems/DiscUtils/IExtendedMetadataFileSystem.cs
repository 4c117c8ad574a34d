// Stand-in for DiscUtils.IExtendedMetadataFileSystem, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IExtendedMetadataFileSystem { }
}
