// Stand-in for Zaldaro.Logging.Log4net.GenericLogger, from an assembly that cannot be had here.
// A named logger that appends one line per call (time, level, name, message) to its own file.
using System;
using Zaldaro.Logging;

namespace Zaldaro.Logging.Log4net
{
    public class GenericLogger : ILogger
    {
        private readonly ILogger _writer;

        public GenericLogger(string path, string name)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("A log file path is needed.", nameof(path));
            }
            _writer = new LogLineWriter(path, name);
        }

        public void Debug(string message, Exception exception = null) => _writer.Debug(message, exception);

        public void Info(string message, Exception exception = null) => _writer.Info(message, exception);

        public void Warn(string message, Exception exception = null) => _writer.Warn(message, exception);

        public void Error(string message, Exception exception = null) => _writer.Error(message, exception);

        public void Fatal(string message, Exception exception = null) => _writer.Fatal(message, exception);
    }
}
