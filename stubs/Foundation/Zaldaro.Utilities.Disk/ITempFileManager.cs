// Stand-in for Zaldaro.Utilities.Disk.ITempFileManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Disk
{
    public interface ITempFileManager { }
}
