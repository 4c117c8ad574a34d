/*
 * Does nothing: LogFiles returns an already completed task and writes no lines.
 * FileLoggerHelperFactory returns it when file logging is off.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Zaldaro.Engine.Common.Utilities
{
    internal sealed class NullFileLoggerHelper : IFileLoggerHelper
    {
        public Task LogFiles(string fileSystemName, IReadOnlyCollection<string> files, string logMessage, CancellationToken cancellationToken)
        {
            return Task.FromResult(false);
        }
    }
}
