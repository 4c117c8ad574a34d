// Stand-in for Zaldaro.Utilities.Disk.TempDirectory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Disk
{
    public class TempDirectory { }
}
