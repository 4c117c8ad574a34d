// Stand-in for Zaldaro.Manager.ITextExtractor, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface ITextExtractor { }
}
