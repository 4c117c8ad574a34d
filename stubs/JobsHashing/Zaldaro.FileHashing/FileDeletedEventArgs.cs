// Stand-in for Zaldaro.FileHashing.FileDeletedEventArgs, from an assembly that cannot be had here.
using System;

namespace Zaldaro.FileHashing
{
    public class FileDeletedEventArgs : EventArgs { }
}
