// Stand-in for Zaldaro.Manager.IFragmentStreamExtractor, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IFragmentStreamExtractor { }
}
