// Stand-in for Zaldaro.Image.Categorization.Manager.FileHashingService, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Image.Categorization.Manager
{
    public enum FileHashingService { }
}
