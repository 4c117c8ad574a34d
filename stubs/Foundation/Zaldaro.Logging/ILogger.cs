// Stand-in for Zaldaro.Logging.ILogger, from an assembly that cannot be had here.
// A logger writes one line per call, with the time and the level, and the exception when one is given.
using System;

namespace Zaldaro.Logging
{
    public interface ILogger
    {
        void Debug(string message, Exception exception = null);

        void Info(string message, Exception exception = null);

        void Warn(string message, Exception exception = null);

        void Error(string message, Exception exception = null);

        void Fatal(string message, Exception exception = null);
    }
}
