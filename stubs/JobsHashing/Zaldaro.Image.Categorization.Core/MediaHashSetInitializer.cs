// Stand-in for Zaldaro.Image.Categorization.Core.MediaHashSetInitializer, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Image.Categorization.Core
{
    public class MediaHashSetInitializer { }
}
