// Stand-in for DiscUtils.Ufd.IParsedUfd, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Ufd
{
    public interface IParsedUfd { }
}
