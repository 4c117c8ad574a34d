// Stand-in for Zaldaro.Artifacts.Api.Metadata.IFragmentName, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Metadata
{
    public interface IFragmentName { }
}
