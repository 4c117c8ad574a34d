// Stand-in for DiscUtils.Zip.TextExtractorProvider, from an assembly that cannot be had here.
using System;

namespace DiscUtils.Zip
{
    public class TextExtractorProvider { }
}
