// Stand-in for Zaldaro.Model.Case.CaseTypes.UnsetCaseType, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.CaseTypes
{
    public class UnsetCaseType { }
}
