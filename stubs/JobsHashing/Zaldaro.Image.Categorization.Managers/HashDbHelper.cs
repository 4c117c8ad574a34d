// Stand-in for Zaldaro.Image.Categorization.Managers.HashDbHelper, from an assembly that cannot be had here.
// Opens the hash-list database (SQLite) and brings its schema to the current version.
using System;
using System.Data.SQLite;
using System.IO;
using Zaldaro.FileHashing;
using Zaldaro.Image.Categorization.Manager;

namespace Zaldaro.Image.Categorization.Managers
{
    public class HashDbHelper : IHashDbHelper
    {
        private readonly object _lock = new object();

        public HashDbHelper(string databasePath, HashDatabaseLocationManager locationManager)
        {
            DatabasePath = (locationManager ?? new HashDatabaseLocationManager()).GetDatabasePath(databasePath);
        }

        public string DatabasePath { get; }

        public SQLiteConnection Connection { get; private set; }

        /// <summary>
        /// Opens the database. A missing file is created (with the current schema) only when
        /// <paramref name="createIfMissing"/> is set; otherwise false is returned.
        /// </summary>
        public bool TryConnect(bool createIfMissing)
        {
            lock (_lock)
            {
                if (Connection != null)
                {
                    return true;
                }

                try
                {
                    var exists = File.Exists(DatabasePath);
                    if (!exists && !createIfMissing)
                    {
                        return false;
                    }

                    var directory = Path.GetDirectoryName(DatabasePath);
                    if (!string.IsNullOrEmpty(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    var connection = HashListDatabase.Open(DatabasePath);
                    if (!exists)
                    {
                        HashListDatabase.Upgrade(connection);
                    }

                    Connection = connection;
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                Connection?.Dispose();
                Connection = null;
            }
        }
    }
}
