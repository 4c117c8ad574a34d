// Stand-in for Zaldaro.FileHashing.MediaHashFileDeletedEventArgs, from an assembly that cannot be had here.
using System;

namespace Zaldaro.FileHashing
{
    public class MediaHashFileDeletedEventArgs : EventArgs { }
}
