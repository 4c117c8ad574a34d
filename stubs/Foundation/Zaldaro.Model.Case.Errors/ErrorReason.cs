// Stand-in for Zaldaro.Model.Case.Errors.ErrorReason, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Errors
{
    public class ErrorReason { }
}
