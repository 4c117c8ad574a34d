// Stand-in for Zaldaro.Manager.ISourceExceptionManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface ISourceExceptionManager { }
}
