/*
 * Declares an asynchronous call that logs a collection of files for a named file system, with a
 * message and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Utilities {
    public interface IFileLoggerHelper {
        Task LogFiles( string fileSystemName, IReadOnlyCollection<string> files, string logMessage, CancellationToken cancellationToken );
    }
}
