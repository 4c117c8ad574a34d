// Stand-in for Zaldaro.Utilities.IVersionHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities
{
    public interface IVersionHelper { }
}
