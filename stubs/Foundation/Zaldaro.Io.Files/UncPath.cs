// Stand-in for Zaldaro.Io.Files.UncPath, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Io.Files
{
    public class UncPath { }
}
