// Stand-in for Zaldaro.Common.Interfaces.IVerifiedImageResults, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Common.Interfaces
{
    public interface IVerifiedImageResults { }
}
