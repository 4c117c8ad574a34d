// Stand-in for Zaldaro.Image.Categorization.Manager.CategorizeFilesWithHashImporter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Image.Categorization.Manager
{
    public class CategorizeFilesWithHashImporter { }
}
