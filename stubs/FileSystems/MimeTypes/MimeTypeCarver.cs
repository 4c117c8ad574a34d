// Stand-in for MimeTypes.MimeTypeCarver, from an assembly that cannot be had here.
using System;

namespace MimeTypes
{
    public class MimeTypeCarver { }
}
