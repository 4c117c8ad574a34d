using System;
using Zaldaro.Axiom.Model.Case.Api.Sources;
using Zaldaro.Logging;
using Zaldaro.Model.Case.Errors;

namespace Zaldaro.Engine.Common.Search
{
    /// <summary>
    /// Logs a problem met on a source and records it in the case as a source exception of the
    /// current scan; a problem without a known source is only logged.
    /// </summary>
    public sealed class SourceProblemReporter : ISourceProblemReporter
    {
        private readonly ILogger _logger;
        private readonly ICaseWriter _caseWriter;

        public SourceProblemReporter(ILogger logger, ICaseWriter caseWriter)
        {
            _logger = logger;
            _caseWriter = caseWriter;
        }

        public void Report(ISource source, ErrorReason reason, Exception exception)
        {
            _logger.Warn($"Problem with source '{source?.FriendlyValue ?? "unknown"}': {reason?.FriendlyReason}", exception);
            if (source != null && _caseWriter?.Scan != null)
            {
                _caseWriter.ManagerProvider.SourceException.AddException(_caseWriter.Scan.ScanId, source.SourceId, Guid.Empty, reason);
            }
        }
    }
}
