// Stand-in for Zaldaro.Utilities.DateTimeFormat.IDateTimeFormatter, from an assembly that cannot be had here.
using System;

namespace Zaldaro.Utilities.DateTimeFormat
{
    public interface IDateTimeFormatter
    {
        /// <summary>The date and time as the text the case stores.</summary>
        string ConvertDateTimeToString(DateTime dateTime);
    }
}
