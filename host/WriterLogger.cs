using System;
using System.IO;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Host
{
    /// <summary>
    /// A logger that prints its lines on the command's output, for the jobs whose product is log lines.
    /// </summary>
    internal sealed class WriterLogger : ILogger
    {
        private readonly TextWriter _output;

        public WriterLogger(TextWriter output)
        {
            _output = output;
        }

        /// <summary>
        /// Each level writes one line: "log LEVEL: message", plus " (Type: Message)" when an
        /// exception is given. No stack trace is written.
        /// </summary>
        public void Debug(string message, Exception exception = null) => Write("DEBUG", message, exception);

        public void Info(string message, Exception exception = null) => Write("INFO", message, exception);

        public void Warn(string message, Exception exception = null) => Write("WARN", message, exception);

        public void Error(string message, Exception exception = null) => Write("ERROR", message, exception);

        public void Fatal(string message, Exception exception = null) => Write("FATAL", message, exception);

        private void Write(string level, string message, Exception exception)
        {
            // Nested AggregateExceptions are unwrapped to their first inner exception, so the line
            // names the real cause. Any other inner exceptions are dropped.
            while (exception is AggregateException aggregate && aggregate.InnerException != null)
            {
                exception = aggregate.InnerException;
            }
            _output.WriteLine($"log {level}: {message}" + (exception == null ? string.Empty : $" ({exception.GetType().Name}: {exception.Message})"));
        }
    }
}
