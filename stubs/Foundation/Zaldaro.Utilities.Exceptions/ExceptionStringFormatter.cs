// Stand-in for Zaldaro.Utilities.Exceptions.ExceptionStringFormatter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Exceptions
{
    public class ExceptionStringFormatter { }
}
