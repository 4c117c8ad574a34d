// Stand-in for Zaldaro.Utilities.Disk.ITempDirectory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Disk
{
    public interface ITempDirectory { }
}
