// Stand-in for DiscUtils.IosBackup.ImageFileExtensions, from an assembly that cannot be had here.
using System;

namespace DiscUtils.IosBackup
{
    public static class ImageFileExtensions { }
}
