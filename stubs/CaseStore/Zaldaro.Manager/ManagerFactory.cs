// Stand-in for Zaldaro.Manager.ManagerFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public class ManagerFactory { }
}
