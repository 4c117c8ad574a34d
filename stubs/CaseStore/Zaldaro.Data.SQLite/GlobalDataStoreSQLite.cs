// Stand-in for Zaldaro.Data.SQLite.GlobalDataStoreSQLite, from an assembly that cannot be had here.
// The global store: a connection to the database file the caller names (the case database here).
using System;
using System.Data.SQLite;

namespace Zaldaro.Data.SQLite
{
    public class GlobalDataStoreSQLite : IGlobalDataStore, IDisposable
    {
        private readonly object _lock;
        private readonly bool _inMemory;
        private SQLiteConnection _connection;

        public GlobalDataStoreSQLite(string databasePath)
        {
            DatabasePath = databasePath ?? throw new ArgumentNullException(nameof(databasePath));
            _inMemory = databasePath == InMemoryCaseDatabase.Path;
            _lock = _inMemory ? InMemoryCaseDatabase.Lock : new object();
            _connection = _inMemory ? InMemoryCaseDatabase.Acquire() : DataStoreSQLite.OpenConnection(databasePath);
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
                if (_connection == null)
                {
                    return;
                }
                if (_inMemory)
                {
                    InMemoryCaseDatabase.Release();
                }
                else
                {
                    _connection.Close();
                    _connection.Dispose();
                }
                _connection = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
