// Stand-in for Zaldaro.Logging.CliLogger, from an assembly that cannot be had here.
// Messages meant for the user of the command line: one line each on the console (stderr), marked CLI.
using System;

namespace Zaldaro.Logging
{
    public sealed class CliLogger : ILogger
    {
        private readonly ILogger _writer = new LogLineWriter(null, "CLI");

        private CliLogger()
        {
        }

        public static CliLogger Instance { get; } = new CliLogger();

        public void Debug(string message, Exception exception = null) => _writer.Debug(message, exception);

        public void Info(string message, Exception exception = null) => _writer.Info(message, exception);

        public void Warn(string message, Exception exception = null) => _writer.Warn(message, exception);

        public void Error(string message, Exception exception = null) => _writer.Error(message, exception);

        public void Fatal(string message, Exception exception = null) => _writer.Fatal(message, exception);
    }
}
