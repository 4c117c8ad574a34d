// Stand-in for Zaldaro.Image.Categorization.Manager.HashListDbManager, from an assembly that cannot be had here.
// The hash-list database on SQLite: opens the file (created empty when missing), reports whether its schema is
// older than CurrentVersion, upgrades it, and reads and writes hash sets and their hashes.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Zaldaro.Image.Categorization.Model;

namespace Zaldaro.Image.Categorization.Manager
{
    public class HashListDbManager : IHashListDbManager
    {
        private readonly object _lock = new object();
        private SQLiteConnection _connection;

        public HashListDbManager(HashListDbManagerConfiguration configuration)
        {
            Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            if (string.IsNullOrEmpty(configuration.Databasepath))
            {
                throw new ArgumentException("The hash-list database path is empty.", nameof(configuration));
            }

            var directory = Path.GetDirectoryName(Path.GetFullPath(configuration.Databasepath));
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            _connection = HashListDatabase.Open(configuration.Databasepath);
        }

        public HashListDbManagerConfiguration Configuration { get; }

        public int CurrentVersion => HashListDatabase.CurrentVersion;

        /// <summary>The schema version of the file.</summary>
        public int DatabaseVersion
        {
            get
            {
                lock (_lock)
                {
                    return HashListDatabase.GetVersion(Connection);
                }
            }
        }

        private SQLiteConnection Connection => _connection ?? throw new ObjectDisposedException(nameof(HashListDbManager));

        public bool DoesDatabaseNeedUpgrade()
        {
            return DatabaseVersion < CurrentVersion;
        }

        public void UpgradeDatabaseToCurrentVersion()
        {
            lock (_lock)
            {
                HashListDatabase.Upgrade(Connection);
            }
        }

        public IReadOnlyList<IHashset> GetHashSets()
        {
            var result = new List<IHashset>();
            lock (_lock)
            {
                RequireCurrent();
                using (var command = new SQLiteCommand("SELECT Id, Name, Category, Enabled FROM HashSets ORDER BY Name", Connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(new Hashset(
                            Guid.Parse(reader.GetString(0)),
                            reader.GetString(1),
                            reader.IsDBNull(2) ? null : reader.GetString(2),
                            !reader.IsDBNull(3) && Convert.ToInt64(reader.GetValue(3)) != 0));
                    }
                }
            }

            return result;
        }

        public IReadOnlyCollection<Guid> FindHashSetIds(string hash)
        {
            var result = new HashSet<Guid>();
            if (string.IsNullOrWhiteSpace(hash))
            {
                return result;
            }

            lock (_lock)
            {
                RequireCurrent();
                using (var command = new SQLiteCommand("SELECT DISTINCT HashSetId FROM Hashes WHERE Hash = @hash", Connection))
                {
                    command.Parameters.AddWithValue("@hash", HashListDatabase.NormalizeHash(hash));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Hashes of imported hash files are kept under "file:<id>", not a hash set id.
                            if (Guid.TryParse(reader.GetString(0), out var id))
                            {
                                result.Add(id);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Adds a hash set, or renames and re-categorizes the one with the same id.</summary>
        public void AddHashSet(IHashset hashset)
        {
            if (hashset == null)
            {
                throw new ArgumentNullException(nameof(hashset));
            }

            lock (_lock)
            {
                RequireCurrent();
                using (var command = new SQLiteCommand(
                    "INSERT OR REPLACE INTO HashSets (Id, Name, Category, Enabled) VALUES (@id, @name, @category, @enabled)", Connection))
                {
                    command.Parameters.AddWithValue("@id", hashset.Id.ToString());
                    command.Parameters.AddWithValue("@name", hashset.Name ?? string.Empty);
                    command.Parameters.AddWithValue("@category", (object)hashset.Category ?? DBNull.Value);
                    command.Parameters.AddWithValue("@enabled", hashset.Enabled ? 1 : 0);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>Adds hashes (hex, any case) to a hash set; returns how many were added.</summary>
        public int AddHashes(Guid hashsetId, IEnumerable<string> hashes)
        {
            if (hashes == null)
            {
                throw new ArgumentNullException(nameof(hashes));
            }

            var added = 0;
            lock (_lock)
            {
                RequireCurrent();
                using (var transaction = Connection.BeginTransaction())
                using (var command = new SQLiteCommand("INSERT INTO Hashes (HashSetId, Hash) VALUES (@set, @hash)", Connection, transaction))
                {
                    var set = command.Parameters.AddWithValue("@set", hashsetId.ToString());
                    var hashParameter = command.Parameters.AddWithValue("@hash", string.Empty);
                    foreach (var hash in hashes)
                    {
                        var normalized = HashListDatabase.NormalizeHash(hash);
                        if (string.IsNullOrEmpty(normalized))
                        {
                            continue;
                        }

                        hashParameter.Value = normalized;
                        added += command.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
            }

            return added;
        }

        /// <summary>The hashes of a hash set.</summary>
        public IReadOnlyList<string> GetHashes(Guid hashsetId)
        {
            var result = new List<string>();
            lock (_lock)
            {
                RequireCurrent();
                using (var command = new SQLiteCommand("SELECT Hash FROM Hashes WHERE HashSetId = @set", Connection))
                {
                    command.Parameters.AddWithValue("@set", hashsetId.ToString());
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            result.Add(reader.GetString(0));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Removes a hash set and its hashes; returns whether it existed.</summary>
        public bool RemoveHashSet(Guid hashsetId)
        {
            lock (_lock)
            {
                RequireCurrent();
                using (var transaction = Connection.BeginTransaction())
                {
                    int removed;
                    using (var command = new SQLiteCommand("DELETE FROM Hashes WHERE HashSetId = @set", Connection, transaction))
                    {
                        command.Parameters.AddWithValue("@set", hashsetId.ToString());
                        command.ExecuteNonQuery();
                    }

                    using (var command = new SQLiteCommand("DELETE FROM HashSets WHERE Id = @set", Connection, transaction))
                    {
                        command.Parameters.AddWithValue("@set", hashsetId.ToString());
                        removed = command.ExecuteNonQuery();
                    }

                    transaction.Commit();
                    return removed > 0;
                }
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _connection?.Dispose();
                _connection = null;
            }
        }

        private void RequireCurrent()
        {
            var version = HashListDatabase.GetVersion(Connection);
            if (version < CurrentVersion)
            {
                throw new InvalidOperationException(
                    "The hash-list database " + Configuration.Databasepath + " is at version " + version +
                    " and needs an upgrade to version " + CurrentVersion + ".");
            }
        }
    }
}
