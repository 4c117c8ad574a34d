// Stand-in for Zaldaro.Io.Filesystems.Api.IVirtualDisk, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Filesystems.Api
{
    public interface IVirtualDisk { }
}
