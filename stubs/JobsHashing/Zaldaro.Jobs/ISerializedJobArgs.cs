// Stand-in for Zaldaro.Jobs.ISerializedJobArgs, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Jobs
{
    public interface ISerializedJobArgs { }
}
