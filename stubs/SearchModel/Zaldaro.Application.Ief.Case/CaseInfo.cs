// Stand-in for Zaldaro.Application.Ief.Case.CaseInfo, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Application.Ief.Case
{
    public class CaseInfo { }
}
