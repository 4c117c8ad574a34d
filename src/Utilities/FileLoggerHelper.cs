/*
 * Writes one debug line for each file path to the given logger, on a thread-pool task started by
 * Task.Run. FileLoggerHelperFactory creates it when the file logging feature is on.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Zaldaro.Contracts;
using Zaldaro.Features;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Utilities
{
    internal sealed class FileLoggerHelper : IFileLoggerHelper
    {
        private readonly ILogger _fileLogger;

        internal FileLoggerHelper(ILogger fileLogger)
        {
            Contract.RequireNotNull(fileLogger, nameof(fileLogger));

            _fileLogger = fileLogger;
        }

        public Task LogFiles(string fileSystemName, IReadOnlyCollection<string> files, string logMessage, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                foreach (var filePath in files)
                {
                    // Checked before each path, so cancelling stops partway through and lines
                    // already written stay in the log.
                    cancellationToken.ThrowIfCancellationRequested();

                    var builder = new StringBuilder();
                    if (!string.IsNullOrWhiteSpace(fileSystemName))
                    {
                        // Example: "NTFS", "Found" and "C:\a.txt" give "[NTFS] Found: C:\a.txt";
                        // the bracketed part is left out when the name is blank.
                        builder.Append('[').Append(fileSystemName).Append("] ");
                    }
                    builder.Append(logMessage).Append(": ").Append(filePath);

                    _fileLogger.Debug(builder.ToString());
                }
            }, cancellationToken);
        }
    }
}
