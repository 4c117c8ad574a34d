/*
 * Declares a factory that creates file logger helpers and also exposes an enumeration logger.
 */
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Utilities {
    public interface IFileLoggerHelperFactory {
        ILogger EnumerationLogger {
            get;
        }

        IFileLoggerHelper Create();
    }
    
}
