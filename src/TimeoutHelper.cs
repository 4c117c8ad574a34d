using Zaldaro.Engine.Common.Multithreading;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common
{
    /// <summary>
    /// Logs the worker thread whose work item ran past the timeout, with what it was working on,
    /// before the work farm stops it and starts a replacement.
    /// </summary>
    public sealed class TimeoutHelper : ITimeoutHelper
    {
        private readonly ILogger _logger;

        public TimeoutHelper(ILogger logger)
        {
            _logger = logger;
        }

        public void ReportTimeout(IWorkerThread thread)
        {
            _logger.Warn($"Worker thread {thread.ThreadId} timed out on '{thread.CurrentWorkItemDescription}' (source: {thread.CurrentSource?.FriendlyValue ?? "none"}, artifact: {thread.WorkerInformation?.CurrentArtifact ?? "none"}).");
        }
    }
}
