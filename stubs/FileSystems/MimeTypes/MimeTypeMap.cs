// Stand-in for MimeTypes.MimeTypeMap, from an assembly that cannot be had here.
using System;

namespace MimeTypes
{
    public static class MimeTypeMap { }
}
