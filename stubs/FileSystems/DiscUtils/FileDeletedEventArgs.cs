// Stand-in for DiscUtils.FileDeletedEventArgs, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public class FileDeletedEventArgs : EventArgs { }
}
