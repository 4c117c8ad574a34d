// Stand-in for DiscUtils.FileAddedEventArgs, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public class FileAddedEventArgs : EventArgs { }
}
