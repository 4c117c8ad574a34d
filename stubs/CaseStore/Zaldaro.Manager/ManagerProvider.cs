// Stand-in for Zaldaro.Manager.ManagerProvider, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public class ManagerProvider { }
}
