// Stand-in for DiscUtils.Ufd.UfdxFile, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Ufd
{
    public class UfdxFile { }
}
