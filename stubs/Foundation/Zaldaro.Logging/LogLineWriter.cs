// Stand-in helper for Zaldaro.Logging: formats a log line and writes it to the console (stderr) or to a file.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Zaldaro.Logging
{
    /// <summary>
    /// A logger that writes each call as one line "time [LEVEL] (thread) message", followed by the exception text
    /// when one is given. With no file path it writes to standard error, otherwise it appends to the file.
    /// </summary>
    internal class LogLineWriter : ILogger
    {
        private static readonly object ConsoleLock = new object();
        private readonly object _fileLock = new object();
        private readonly string _filePath;
        private readonly string _name;

        public LogLineWriter(string filePath, string name)
        {
            _filePath = filePath;
            _name = name;
        }

        public void Debug(string message, Exception exception = null) => Write("DEBUG", message, exception);

        public void Info(string message, Exception exception = null) => Write("INFO", message, exception);

        public void Warn(string message, Exception exception = null) => Write("WARN", message, exception);

        public void Error(string message, Exception exception = null) => Write("ERROR", message, exception);

        public void Fatal(string message, Exception exception = null) => Write("FATAL", message, exception);

        internal static string FormatLine(string level, string name, string message, Exception exception)
        {
            var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            var thread = Thread.CurrentThread.Name ?? Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture);
            var prefix = string.IsNullOrEmpty(name) ? string.Empty : "[" + name + "] ";
            var line = $"{time} [{level}] ({thread}) {prefix}{message}";
            if (exception != null)
            {
                line += Environment.NewLine + exception;
            }
            return line;
        }

        private void Write(string level, string message, Exception exception)
        {
            var line = FormatLine(level, _name, message, exception);
            if (string.IsNullOrEmpty(_filePath))
            {
                lock (ConsoleLock)
                {
                    Console.Error.WriteLine(line);
                }
                return;
            }

            lock (_fileLock)
            {
                var directory = Path.GetDirectoryName(Path.GetFullPath(_filePath));
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                File.AppendAllText(_filePath, line + Environment.NewLine);
            }
        }
    }
}
