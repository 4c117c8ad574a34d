// Stand-in for Zaldaro.Common.Interfaces.IVerifiedImageHashResult, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Common.Interfaces
{
    public interface IVerifiedImageHashResult { }
}
