// Stand-in for Zaldaro.FileHashing.CategorizeFilesWithHashImporter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.FileHashing
{
    public class CategorizeFilesWithHashImporter { }
}
