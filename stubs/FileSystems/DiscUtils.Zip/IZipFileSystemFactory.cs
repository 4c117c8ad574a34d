// Stand-in for DiscUtils.Zip.IZipFileSystemFactory, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Zip
{
    public interface IZipFileSystemFactory { }
}
