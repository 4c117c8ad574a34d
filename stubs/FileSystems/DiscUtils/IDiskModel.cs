// Stand-in for DiscUtils.IDiskModel, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IDiskModel { }
}
