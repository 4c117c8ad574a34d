// Stand-in for Zaldaro.Utilities.Exceptions.IExceptionStringFormatter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Exceptions
{
    public interface IExceptionStringFormatter { }
}
