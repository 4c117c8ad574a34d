// Stand-in for Zaldaro.Manager.ITagManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface ITagManager { }
}
