// Stand-in for Zaldaro.FileHashing.Model.HashFileType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.FileHashing.Model
{
    public enum HashFileType { }
}
