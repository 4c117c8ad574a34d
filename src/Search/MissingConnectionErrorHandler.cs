/*
 * Reacts to a lost case-database connection only once. The first SQLite I/O error runs the
 * callback and marks the handler, and after that every exception is reported as handled.
 */
using System;
using System.Data.SQLite;
using Zaldaro.Data.Sqlite.Connection;
using Zaldaro.Logging;

namespace Zaldaro.Engine.Common.Search
{
    public sealed class MissingConnectionErrorHandler : IMissingConnectionErrorHandler
    {
        private readonly Action<SQLiteException> _connectionLostExceptionCallback;
        private readonly ILogger _logger;
        private bool _hasRunExceptionCallback;
        
        public MissingConnectionErrorHandler(Action<SQLiteException> connectionLostExceptionCallback, ILogger logger)
        {
            _connectionLostExceptionCallback = connectionLostExceptionCallback;
            _logger = logger;
            _hasRunExceptionCallback = false;
        }

        /// <summary>
        /// Returns false for other result codes or when no callback was supplied, leaving those to
        /// the caller. For example, a busy error before any I/O error returns false, but the same
        /// error after one returns true.
        /// </summary>
        public bool TryHandleMissingConnection(SQLiteException ex)
        {
            //ignore any future errors
            if (_hasRunExceptionCallback)
            {
                return true;
            }

            // we don't care about the other exceptions.
            if (ex.ResultCode != SQLiteErrorCode.IoErr ||
                _connectionLostExceptionCallback == null)
            {
                return false;
            }
            _logger?.Error("Lost connection to the case database", ex);
            _hasRunExceptionCallback = true;
            _connectionLostExceptionCallback?.Invoke(ex);
            return true;
        }
    }
}
