// Stand-in for Zaldaro.Logging.Logger, from an assembly that cannot be had here.
// The process-wide log: every call is a line with time and level on the console (stderr); named loggers are kept
// by name for whoever registers them.
using System;
using System.Collections.Concurrent;

namespace Zaldaro.Logging
{
    public static class Logger
    {
        private static readonly ILogger Console = new LogLineWriter(null, null);
        private static readonly ConcurrentDictionary<string, ILogger> NamedLoggers = new ConcurrentDictionary<string, ILogger>(StringComparer.Ordinal);

        /// <summary>A logger that drops every line.</summary>
        public static ILogger Null { get; } = new NullLogger();

        public static void Debug(string message, Exception exception = null) => Console.Debug(message, exception);

        public static void Info(string message, Exception exception = null) => Console.Info(message, exception);

        public static void Warn(string message, Exception exception = null) => Console.Warn(message, exception);

        public static void Error(string message, Exception exception = null) => Console.Error(message, exception);

        public static void Fatal(string message, Exception exception = null) => Console.Fatal(message, exception);

        /// <summary>The logger registered under the name, or null when there is none.</summary>
        public static ILogger GetNamedLogger(string name)
        {
            if (name == null)
            {
                return null;
            }
            return NamedLoggers.TryGetValue(name, out var logger) ? logger : null;
        }

        /// <summary>Registers a logger under a name; a later registration under the same name replaces it.</summary>
        public static void AddNamedLogger(string name, ILogger logger)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }
            NamedLoggers[name] = logger;
        }
    }
}
