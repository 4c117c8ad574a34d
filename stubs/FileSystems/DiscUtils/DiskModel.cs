// Stand-in for DiscUtils.DiskModel, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public class DiskModel { }
}
