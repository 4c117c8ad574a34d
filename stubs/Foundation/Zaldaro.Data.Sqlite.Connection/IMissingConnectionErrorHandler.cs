// Stand-in for Zaldaro.Data.Sqlite.Connection.IMissingConnectionErrorHandler, from an assembly that cannot be had here.
using System;
using System.Data.SQLite;

namespace Zaldaro.Data.Sqlite.Connection
{
    public interface IMissingConnectionErrorHandler
    {
        /// <summary>True when the exception is a lost connection that was handled.</summary>
        bool TryHandleMissingConnection(SQLiteException ex);
    }
}
