// Stand-in for Zaldaro.Utilities.Exceptions.IExceptionStringFormatter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.Exceptions
{
    public interface IExceptionStringFormatter
    {
        /// <summary>The exception (and its inner ones) as text, with at most maxStackFrames stack lines each.</summary>
        string FormatExceptionString(Exception exception, int maxStackFrames);
    }
}
