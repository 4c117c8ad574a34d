// Stand-in for DiscUtils.MediaHashFileDeletedEventArgs, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public class MediaHashFileDeletedEventArgs : EventArgs { }
}
