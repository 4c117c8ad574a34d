// Stand-in for DiscUtils.IDiskModelFactory, from an assembly that cannot be had here.
using System;

namespace DiscUtils
{
    public interface IDiskModelFactory { }
}
