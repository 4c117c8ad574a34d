// Stand-in for DiscUtils.IDeletedFile, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IDeletedFile { }
}
