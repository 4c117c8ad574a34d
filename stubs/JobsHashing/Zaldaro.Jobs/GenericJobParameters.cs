// Stand-in for Zaldaro.Jobs.GenericJobParameters, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs
{
    public class GenericJobParameters { }
}
