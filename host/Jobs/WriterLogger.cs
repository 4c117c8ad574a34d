using System;
using System.IO;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Host.Jobs
{
    /// <summary>The host's logger for a command: warnings and errors go to the command's output.</summary>
    internal sealed class WriterLogger : ILogger
    {
        private readonly TextWriter _output;

        public WriterLogger(TextWriter output)
        {
            _output = output;
        }

        public void Debug(string message, Exception exception = null) => Write("debug", message, exception);

        public void Info(string message, Exception exception = null)
        {
        }

        public void Warn(string message, Exception exception = null) => Write("warning", message, exception);

        public void Error(string message, Exception exception = null) => Write("error", message, exception);

        public void Fatal(string message, Exception exception = null) => Write("fatal", message, exception);

        private void Write(string level, string message, Exception exception)
        {
            var inner = exception;
            while (inner is AggregateException aggregate && aggregate.InnerException != null)
            {
                inner = aggregate.InnerException;
            }
            _output.WriteLine(inner == null ? $"{level}: {message}" : $"{level}: {message}: {inner.GetType().Name}: {inner.Message}");
        }
    }
}
