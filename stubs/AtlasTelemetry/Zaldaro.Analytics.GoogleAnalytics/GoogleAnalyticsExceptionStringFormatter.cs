// Stand-in for Zaldaro.Analytics.GoogleAnalytics.GoogleAnalyticsExceptionStringFormatter, from an assembly that cannot be had here.
// Formats an exception for a telemetry record: the general formatter's text, on one line.
using System;
using System.Linq;
using Zaldaro.Utilities.Exceptions;

namespace Zaldaro.Analytics.GoogleAnalytics
{
    public class GoogleAnalyticsExceptionStringFormatter : IExceptionStringFormatter
    {
        private readonly IExceptionStringFormatter _formatter;

        /// <param name="formatter">The general formatter that writes the exception text.</param>
        public GoogleAnalyticsExceptionStringFormatter(IExceptionStringFormatter formatter)
        {
            _formatter = formatter ?? throw new ArgumentNullException(nameof(formatter));
        }

        /// <summary>
        /// The general formatter's text with its lines trimmed and joined by " | ", so that a telemetry record
        /// stays on one line.
        /// </summary>
        public string FormatExceptionString(Exception exception, int maxStackFrames)
        {
            if (exception == null)
            {
                return string.Empty;
            }

            var text = _formatter.FormatExceptionString(exception, maxStackFrames) ?? string.Empty;
            var lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Trim())
                .Where(l => l.Length > 0);
            return string.Join(" | ", lines);
        }
    }
}
