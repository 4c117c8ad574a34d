// Stand-in for Zaldaro.Manager.NcfRevisions, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public enum NcfRevisions { }
}
