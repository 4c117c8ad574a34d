// Stand-in for Zaldaro.Jobs.Mem2Json.Mem2JsonJobParameters, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs.Mem2Json
{
    public class Mem2JsonJobParameters { }
}
