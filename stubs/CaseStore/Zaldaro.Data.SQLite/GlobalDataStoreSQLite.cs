// Stand-in for Zaldaro.Data.SQLite.GlobalDataStoreSQLite, from an assembly that cannot be had here.
// The global store: a connection to the database file the caller names (the case database here).
using System;
using System.Data.SQLite;

namespace Zaldaro.Data.SQLite
{
    public class GlobalDataStoreSQLite : IGlobalDataStore, IDisposable
    {
        private readonly object _lock = new object();
        private SQLiteConnection _connection;

        public GlobalDataStoreSQLite(string databasePath)
        {
            DatabasePath = databasePath ?? throw new ArgumentNullException(nameof(databasePath));
            _connection = DataStoreSQLite.OpenConnection(databasePath);
        }

        public string DatabasePath { get; }

        public void Flush()
        {
            lock (_lock)
            {
                if (_connection == null)
                {
                    return;
                }
                using (var command = new SQLiteCommand("PRAGMA wal_checkpoint", _connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        public void Close()
        {
            lock (_lock)
            {
                _connection?.Close();
                _connection?.Dispose();
                _connection = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
