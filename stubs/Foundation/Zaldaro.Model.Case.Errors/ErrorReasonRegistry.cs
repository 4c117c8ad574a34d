// Stand-in for Zaldaro.Model.Case.Errors.ErrorReasonRegistry, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Errors
{
    public enum ErrorReasonRegistry { }
}
