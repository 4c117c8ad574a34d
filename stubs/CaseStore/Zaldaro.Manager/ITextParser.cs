// Stand-in for Zaldaro.Manager.ITextParser, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface ITextParser { }
}
