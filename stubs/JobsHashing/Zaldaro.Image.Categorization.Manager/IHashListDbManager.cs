// Stand-in for Zaldaro.Image.Categorization.Manager.IHashListDbManager, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Image.Categorization.Manager
{
    public interface IHashListDbManager { }
}
