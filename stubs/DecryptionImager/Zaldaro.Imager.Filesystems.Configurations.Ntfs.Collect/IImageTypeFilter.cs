// Stand-in for Zaldaro.Imager.Filesystems.Configurations.Ntfs.Collect.IImageTypeFilter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Imager.Filesystems.Configurations.Ntfs.Collect
{
    public interface IImageTypeFilter { }
}
