// Stand-in for DiscUtils.IDeletedDirectory, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IDeletedDirectory { }
}
