// Stand-in for Zaldaro.Manager.ISourceManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface ISourceManager { }
}
