// Stand-in for Zaldaro.Model.Case.Errors.ErrorGroup, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Model.Case.Errors
{
    public class ErrorGroup { }
}
