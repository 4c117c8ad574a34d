// Stand-in for MimeTypes.CommonMimeTypes, from an assembly that cannot be had here.
using System;

namespace MimeTypes
{
    public enum CommonMimeTypes { }
}
