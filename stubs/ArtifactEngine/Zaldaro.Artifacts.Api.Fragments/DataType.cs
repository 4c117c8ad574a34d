// Stand-in for Zaldaro.Artifacts.Api.Fragments.DataType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Artifacts.Api.Fragments
{
    public class DataType { }
}
