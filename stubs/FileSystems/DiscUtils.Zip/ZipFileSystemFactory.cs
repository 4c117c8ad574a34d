// Stand-in for DiscUtils.Zip.ZipFileSystemFactory, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Zip
{
    public class ZipFileSystemFactory { }
}
