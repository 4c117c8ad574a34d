// Stand-in for Zaldaro.Manager.IScannedMediaCategory, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IScannedMediaCategory { }
}
