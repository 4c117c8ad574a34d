using System;
using System.Diagnostics;
using Zaldaro.Contracts;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Utilities
{
    /// <summary>
    /// <see cref="TraceListener"/> implementation to redirect SQLite log messages to Zaldaro
    /// logging.
    /// </summary>
    /// <remarks>
    /// The Zaldaro assemblies are compiled with SQLite's verbose logging enabled. Therefore, any
    /// time SQLite compiles a statement when a trace listener has been registered to
    /// System.Diagnostics.Trace, it will write its log messages to the trace. This happens
    /// regardless of whether or not the command produces an error.
    ///
    /// In general, these are the commands that you will see that these log messages correspond to:
    /// - CREATE TABLE
    /// - SELECT
    /// - INSERT
    /// - DROP TABLE
    ///
    /// "Prepare Error" messages are the only sign that there was a problem. However, we do not
    /// capture nor log those messages. Instead, we allow SQLite to throw any errors that it
    /// encounters and we handle them in a more-targeted fashion.
    /// </remarks>
    public sealed class SqliteDebugLogger : TraceListener
    {
        private readonly ILogger _logger;
        private static readonly string SqliteHeader = "SQLite ";

        /// <summary>
        /// Initializes a new instance of the <see cref="SqliteDebugLogger"/> class.
        /// </summary>
        /// <param name="logger">Logger implementation to write log messages to.</param>
        public SqliteDebugLogger(ILogger logger)
        {
            // The logger is held for the listener's whole lifetime, so a null here would only fail
            // later inside a trace callback.
            Contract.RequireNotNull(logger, nameof(logger));

            _logger = logger;
        }

        /// <inheritdoc/>
        public override void Write(string message)
        {
            // Write and WriteLine both go through the same filter, so a partial write that lacks
            // the header is dropped rather than joined to a later line.
            LogMessage(message);
        }

        /// <inheritdoc/>
        public override void WriteLine(string message)
        {
            LogMessage(message);
        }

        private void LogMessage(string message)
        {
            // Other components may write to the same trace listeners, so only messages carrying
            // the SQLite prefix are forwarded.
            if (!IsSqliteLogMessage(message))
            {
                return;
            }

            _logger.Info(message);
        }

        private bool IsSqliteLogMessage(string message)
        {
            // A null message is ignored rather than thrown on, and the prefix match is
            // culture-sensitive and case-sensitive.
            return message != null && message.StartsWith(SqliteHeader);
        }
    }
}
