// Stand-in for DiscUtils.Zip.CarverMimeTypes, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Zip
{
    public enum CarverMimeTypes { }
}
