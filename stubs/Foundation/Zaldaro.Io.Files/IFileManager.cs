// Stand-in for Zaldaro.Io.Files.IFileManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Files
{
    public interface IFileManager { }
}
