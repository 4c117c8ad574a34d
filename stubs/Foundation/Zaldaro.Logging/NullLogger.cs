// Stand-in helper for Zaldaro.Logging: the logger behind Logger.Null, which drops every line.
using System;

namespace Zaldaro.Logging
{
    internal sealed class NullLogger : ILogger
    {
        public void Debug(string message, Exception exception = null)
        {
        }

        public void Info(string message, Exception exception = null)
        {
        }

        public void Warn(string message, Exception exception = null)
        {
        }

        public void Error(string message, Exception exception = null)
        {
        }

        public void Fatal(string message, Exception exception = null)
        {
        }
    }
}
