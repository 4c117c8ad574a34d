// Stand-in for Zaldaro.Axiom.Model.Case.Api.Ids.DateTimeFormatter, from an assembly that cannot be had here.
// Writes dates as sortable invariant text (UTC), with milliseconds when asked.
using System;
using System.Globalization;
using Zaldaro.Utilities.DateTimeFormat;

namespace Zaldaro.Axiom.Model.Case.Api.Ids
{
    public class DateTimeFormatter : IDateTimeFormatter
    {
        private readonly string _format;

        public DateTimeFormatter(bool millisecondsEnabled)
        {
            _format = millisecondsEnabled ? "yyyy-MM-dd HH:mm:ss.fff" : "yyyy-MM-dd HH:mm:ss";
        }

        public string ConvertDateTimeToString(DateTime dateTime)
        {
            var utc = dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : dateTime;
            return utc.ToString(_format, CultureInfo.InvariantCulture);
        }
    }
}
