// Stand-in for Zaldaro.Image.Categorization.Managers.KnownGoodHashImporter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Image.Categorization.Managers
{
    public class KnownGoodHashImporter { }
}
