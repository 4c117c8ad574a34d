// Stand-in for Zaldaro.Manager.IFragmentDefinition, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Manager
{
    public interface IFragmentDefinition { }
}
