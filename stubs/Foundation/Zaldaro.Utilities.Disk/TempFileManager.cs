// Stand-in for Zaldaro.Utilities.Disk.TempFileManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Disk
{
    public class TempFileManager { }
}
