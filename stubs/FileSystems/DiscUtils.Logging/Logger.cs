// Stand-in for DiscUtils.Logging.Logger, from an assembly that cannot be had here.
// The disk library's log: lines go to System.Diagnostics.Trace with their level.
using System;
using System.Diagnostics;

namespace DiscUtils.Logging
{
    public static class Logger
    {
        public static void Debug(string message, Exception exception = null) => Write("DEBUG", message, exception);

        public static void Info(string message, Exception exception = null) => Write("INFO", message, exception);

        public static void Warn(string message, Exception exception = null) => Write("WARN", message, exception);

        public static void Error(string message, Exception exception = null) => Write("ERROR", message, exception);

        private static void Write(string level, string message, Exception exception)
        {
            var line = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " [DiscUtils] " + message;
            if (exception != null)
            {
                line += Environment.NewLine + exception;
            }

            Trace.WriteLine(line);
        }
    }
}
