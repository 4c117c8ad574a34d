// Stand-in for Zaldaro.Analytics.GoogleAnalytics.GoogleAnalyticsExceptionStringFormatter, from an assembly that cannot be had here.
// Formats an exception as one line for a telemetry record: type, message and the first stack frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Zaldaro.Utilities.Exceptions;

namespace Zaldaro.Analytics.GoogleAnalytics
{
    public class GoogleAnalyticsExceptionStringFormatter : IExceptionStringFormatter
    {
        private readonly IExceptionStringFormatter _formatter;

        /// <param name="formatter">The general formatter this telemetry form stands beside.</param>
        public GoogleAnalyticsExceptionStringFormatter(IExceptionStringFormatter formatter)
        {
            _formatter = formatter ?? throw new ArgumentNullException(nameof(formatter));
        }

        /// <summary>
        /// "Type: message at frame | frame ...", with at most <paramref name="maxFrames"/> frames, inner
        /// exceptions appended after " --> ". Line breaks are removed so the record stays on one line.
        /// </summary>
        public string FormatExceptionString(Exception exception, int maxFrames)
        {
            if (exception == null)
            {
                return string.Empty;
            }

            var parts = new List<string>();
            for (var current = exception; current != null; current = current.InnerException)
            {
                var frames = new StackTrace(current, false).GetFrames() ?? Array.Empty<StackFrame>();
                var frameText = frames
                    .Take(Math.Max(0, maxFrames))
                    .Select(f => f.GetMethod())
                    .Where(m => m != null)
                    .Select(m => $"{m.DeclaringType?.FullName}.{m.Name}");
                var text = $"{current.GetType().FullName}: {current.Message}";
                var joinedFrames = string.Join(" | ", frameText);
                if (joinedFrames.Length > 0)
                {
                    text += " at " + joinedFrames;
                }

                parts.Add(text);
            }

            return string.Join(" --> ", parts).Replace("\r", " ").Replace("\n", " ");
        }
    }
}
