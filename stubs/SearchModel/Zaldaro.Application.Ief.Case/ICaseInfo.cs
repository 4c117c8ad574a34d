// Stand-in for Zaldaro.Application.Ief.Case.ICaseInfo, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Case
{
    public interface ICaseInfo { }
}
