// Stand-in for Zaldaro.Manager.NcfRevisionManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public class NcfRevisionManager { }
}
