// Stand-in for Zaldaro.FileHashing.FileAddedEventArgs, from an assembly that cannot be had here.
using System;

namespace Zaldaro.FileHashing
{
    public class FileAddedEventArgs : EventArgs { }
}
