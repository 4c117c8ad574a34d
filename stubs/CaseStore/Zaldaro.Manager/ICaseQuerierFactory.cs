// Stand-in for Zaldaro.Manager.ICaseQuerierFactory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface ICaseQuerierFactory { }
}
