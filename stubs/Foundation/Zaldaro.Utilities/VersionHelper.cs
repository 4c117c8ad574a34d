// Stand-in for Zaldaro.Utilities.VersionHelper, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities
{
    public class VersionHelper { }
}
